/*
 * Keeps an in-memory index of which pictures carry which tags, loaded from and saved to an XML
 * favorites file. All access goes through m_lock. Four structures are kept in step:
 * m_tagsToPictures is the primary model and the only one saved, m_picturesToTags is its reverse
 * index, m_stringToTags maps lowercased names to the registered Tag, and m_tags is the bindable
 * list sorted by name with All Tags first. Public operations validate their input and then go
 * through private add and remove helpers that update both directions. Every tagged picture is also
 * filed under All Tags, and StateChanged reports when a picture enters or leaves favorites. Load
 * must run first: it creates the serializer and registers All Tags, and Save does nothing until
 * then.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using Galvitix.Core.Serialization;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Favorites
{
    /// <summary>
    /// Provides tagging operations for pictures.
    /// </summary>
    internal static class FavoritesManager
    {
        public const string ALL_TAGS = "All Tags";

        /// <summary>
        /// The system tag that every tagged picture is also filed under. Load inserts it first, so
        /// it takes index 0 of Tags, and neither RemoveTag nor emptying it deletes it.
        /// </summary>
        public static readonly Tag AllTags = new Tag("All Tags");
        /// <summary>
        /// Tags that RemoveTag refuses and that RemovePictureFromTag keeps even when empty. Load
        /// registers them before any loaded tag.
        /// </summary>
        public static readonly List<Tag> SystemTags = new List<Tag>() { AllTags };

        /// <summary>
        /// Guards all four structures. A C# lock is re-entrant on one thread, so public methods
        /// that hold it can call helpers that lock again.
        /// </summary>
        private static readonly object m_lock = new object();

        // Used to bind to our tags - sorted alphabetically by tag name
        private static ObservableCollection<Tag> m_tags = new ObservableCollection<Tag>();
        // Used for fast tag retrieval from string names
        private static SerializableDictionary<string, Tag> m_stringToTags = new SerializableDictionary<string, Tag>();
        // Main model for lookup - for each tag, we have collection of pictures tagged with it
        private static SerializableDictionary<Tag, ObservableCollection<Picture>> m_tagsToPictures = new SerializableDictionary<Tag, ObservableCollection<Picture>>();
        // Secondary model - for each picture we have a list of tags that point to it
        private static SerializableDictionary<Picture, ObservableCollection<Tag>> m_picturesToTags = new SerializableDictionary<Picture, ObservableCollection<Tag>>();

        /// <summary>
        /// Created only by Load; Save does nothing while it is null.
        /// </summary>
        private static ISerializer<FavoritesManagerSettings> m_serializer;

        /// <summary>
        /// Raised with the picture's PreviewURL and true when a picture first enters favorites, or
        /// with false when it leaves them. It fires while m_lock is held.
        /// </summary>
        public static event Action<String, bool> StateChanged;

        /// <summary>
        /// Load replaces the collection with a new instance, so a reference taken before Load does
        /// not see later changes.
        /// </summary>
        public static ObservableCollection<Tag> Tags { get { return m_tags; } }

        /// <summary>
        /// The &amp;&amp; short-circuits, so an invalid tag skips the picture check and only one
        /// error is logged.
        /// </summary>
        private static bool IsValidTagAndPicture(Tag tag, Picture picture,
                                                     string operation)
        {
            return IsValidTag(tag, operation) && IsValidPicture(picture, operation);
        }

        /// <summary>
        /// Rejects a null tag, a name that StringUtil.IsNull flags, or a blank name. On failure it
        /// logs the caller's operation name and the reason, but only when Log.Error() returns true.
        /// </summary>
        private static bool IsValidTag(Tag tag, string operation)
        {
            bool validAction = true;
            string invalidReason = string.Empty;

            if (tag == null)
            {
                invalidReason = "tag is null";
                validAction = false;
            }
            else if (StringUtil.IsNull(tag.Name))
            {
                invalidReason = "tag is null";
                validAction = false;
            }
            else if (StringUtil.IsWhitespaceOrBlank(tag.Name))
            {
                invalidReason = "tag name is empty";
                validAction = false;
            }

            if ((!validAction) && Log.Error())
            {
                Log.Error("Error calling {0} - {1}", operation, invalidReason);
            }

            return validAction;
        }

        /// <summary>
        /// Same checks as the Tag overload, applied to a raw tag name.
        /// </summary>
        private static bool IsValidTag(string tag, string operation)
        {
            bool validAction = true;
            string invalidReason = string.Empty;

            if (tag == null)
            {
                invalidReason = "tag is null";
                validAction = false;
            }
            else if (StringUtil.IsNull(tag))
            {
                invalidReason = "tag is null";
                validAction = false;
            }
            else if (StringUtil.IsWhitespaceOrBlank(tag))
            {
                invalidReason = "tag name is empty";
                validAction = false;
            }

            if ((!validAction) && Log.Error())
            {
                Log.Error("Error calling {0} - {1}", operation, invalidReason);
            }

            return validAction;
        }

        /// <summary>
        /// Only null is rejected.
        /// </summary>
        private static bool IsValidPicture(Picture picture, string operation)
        {
            bool validAction = true;
            string invalidReason = string.Empty;

            if (picture == null)
            {
                invalidReason = "picture is null";
                validAction = false;
            }

            if ((!validAction) && Log.Error())
            {
                Log.Error("Error calling {0} - {1}", operation, invalidReason);
            }

            return validAction;
        }

        /// <summary>
        /// Each structure is checked on its own, so a repeated call is harmless and a tag missing
        /// from only some structures gets filled in. m_stringToTags keeps the first Tag registered
        /// under a given lowercased name.
        /// </summary>
        private static void TryAddTag(Tag tag)
        {
            lock (m_lock)
            {
                if (!m_tagsToPictures.ContainsKey(tag))
                {
                    m_tagsToPictures.Add(tag, new ObservableCollection<Picture>());
                }
                if (!m_stringToTags.ContainsKey(tag.Name.ToLower()))
                {
                    m_stringToTags.Add(tag.Name.ToLower(), tag);
                }
                if (!m_tags.Contains(tag))
                {
                    // The tag is placed at its sorted position rather than appended.
                    m_tags.Insert(GetInserAtIndex(tag), tag);
                }
            }
        }

        /// <summary>
        /// Starts an empty tag list for a picture not seen before; an existing list is left as it
        /// is.
        /// </summary>
        private static void TryAddPicture(Picture picture)
        {
            lock (m_lock)
            {
                if (m_picturesToTags.ContainsKey(picture))
                {
                    return;
                }

                m_picturesToTags.Add(picture, new ObservableCollection<Tag>());
            }
        }

        /// <summary>
        /// Registers the tag if needed, then adds the picture to its list once. Count lives on the
        /// Tag stored in m_stringToTags for that name and rises only on a real add, so tagging one
        /// picture twice with Cats leaves Count at 1.
        /// </summary>
        private static void AddPictureToTag(Tag tag, Picture picture)
        {
            lock (m_lock)
            {
                TryAddTag(tag);

                // Only insert if not there already - otherwise we would have duplicates in tag's pictures list
                if (m_tagsToPictures[tag].Contains(picture))
                {
                    return;
                }

                m_tagsToPictures[tag].Add(picture);
                m_stringToTags[tag.Name.ToLower()].Count++;
            }
        }

        /// <summary>
        /// Picture-side twin of AddPictureToTag. It does not touch Count or the Tags list.
        /// </summary>
        private static void AddTagToPicture(Tag tag, Picture picture)
        {
            lock (m_lock)
            {
                TryAddPicture(picture);

                // Only insert if not there already - otherwise we would have duplicates in picture's tags list
                if (m_picturesToTags[picture].Contains(tag))
                {
                    return;
                }

                m_picturesToTags[picture].Add(tag);
            }
        }

        /// <summary>
        /// Decrements Count only when Remove finds the picture, so Count keeps tracking the list
        /// size.
        /// </summary>
        private static void RemovePictureFromTag(Tag tag, Picture picture)
        {
            lock (m_lock)
            {
                // An unknown tag is a no-op.
                if (!m_tagsToPictures.ContainsKey(tag))
                {
                    return;
                }

                if (m_tagsToPictures[tag].Remove(picture))
                    m_stringToTags[tag.Name.ToLower()].Count--;

                // Delete tag from system if it has no pictures and is not a system tag
                if (m_tagsToPictures[tag].Count == 0 && !SystemTags.Contains(tag))
                {
                    // DeleteTag clears only the tag-side structures; the RemoveTagFromPicture call
                    // that follows in UntagPicture handles the picture side.
                    DeleteTag(tag);
                }
            }
        }

        /// <summary>
        /// Removes one tag from a picture's list and drops the picture's entry when nothing is left
        /// or only All Tags remains, which is how a picture leaves favorites. Load puts All Tags
        /// into every picture's list, so after Load a picture tagged Cats holds [All Tags, Cats].
        /// Removing Cats leaves [All Tags], and the entry goes. Relies on Load having registered
        /// All Tags in m_stringToTags.
        /// </summary>
        private static void RemoveTagFromPicture(Tag tag, Picture picture)
        {
            lock (m_lock)
            {
                if (!m_picturesToTags.ContainsKey(picture))
                {
                    return;
                }

                m_picturesToTags[picture].Remove(tag);

                // Delete picture from system if it has no tags
                if (m_picturesToTags[picture].Count == 0)
                {
                    m_picturesToTags.Remove(picture);
                }
                    // Also delete it if it's only tags are one of the system tags
                else if (m_picturesToTags[picture].Count == 1 &&
                         m_picturesToTags[picture][0].Equals(m_stringToTags[AllTags.Name.ToLower()]))
                {
                    m_picturesToTags.Remove(picture);
                }
            }
        }

        /// <summary>
        /// Drops the tag from the three tag-side structures only. Callers remove it from pictures'
        /// tag lists themselves, before or after this call.
        /// </summary>
        private static void DeleteTag(Tag tag)
        {
            lock (m_lock)
            {
                m_tagsToPictures.Remove(tag);
                m_stringToTags.Remove(tag.Name.ToLower());
                m_tags.Remove(tag);
            }
        }

        /// <summary>
        /// Inserts tags alphabetically - but makes sure to insert system tags before ones that have the same name (e.g. Unsorted)
        /// </summary>
        private static int GetInserAtIndex(Tag newTag)
        {
            int index;
            
            lock (m_lock)
            {
                // With zero or one entry, the tag is appended: the first tag lands at 0, and the
                // next goes right after All Tags.
                if (m_tags.Count < 2)
                {
                    return m_tags.Count;
                }

                // Inserts the tag at index 1 - we should never insert at index 0 because 0 is the All Tags system tag
                for (index = 1; index < m_tags.Count; index++)
                {
                    string newName = newTag.Name.ToLower();
                    string currentName = m_tags[index].Name.ToLower();

                    // Compares lowercased names one character at a time. Example: with Tags [All
                    // Tags, beach, sunset] and the new tag cats, index 1 has b < c, so the search
                    // moves on; index 2 has s > c, so cats goes at 2.
                    for (int c = 0; c < newName.Length && c < currentName.Length; c++)
                    {
                        if (currentName[c] < newName[c])
                        {
                            // The current name sorts earlier, so the next slot is tried.
                            break;
                        }
                        else if (currentName[c] == newName[c])
                        {
                            // Finish the inner loop and insert system tags before tags with same name
                            if (c == (newName.Length - 1))
                            {
                                // The new name equals the current one or is a prefix of it, so it
                                // goes before it; a new sun is placed before sunset.
                                return index;
                            }
                            continue;
                        }

                        // The current character is greater, so the new tag belongs at this index.
                        return index;
                    }
                }
            }

            // Reached when no later name is found, including when the remaining names are prefixes
            // of the new one. A new sunset after a last tag sun is appended.
            return m_tags.Count;
        }

        /// <summary>
        /// Checks the picture's own tag list with the tag as given, without resolving it through
        /// m_stringToTags.
        /// </summary>
        private static bool IsPictureTagged(Tag tag, Picture picture)
        {
            if (IsValidTagAndPicture(tag, picture, "IsPictureTagged"))
            {
                lock (m_lock)
                {
                    if (m_picturesToTags.ContainsKey(picture) && m_picturesToTags[picture].Contains(tag))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the favorites file and takes its tag-to-pictures map as the primary model, then
        /// rebuilds Tags, the name map and the reverse index from it. System tags go in first,
        /// which also adds an empty All Tags entry to the loaded map if it had none. Every picture
        /// filed under All Tags in the file gets All Tags in its own list too.
        /// </summary>
        public static void Load()
        {
            lock (m_lock)
            {
                m_serializer = new XmlSerializer<FavoritesManagerSettings>(FileUtil.FavoritesFile);
                m_serializer.Load();
                m_tagsToPictures = m_serializer.Data.TagsToPictures;
                m_tags = new ObservableCollection<Tag>();
                m_stringToTags = new SerializableDictionary<string, Tag>();
                m_picturesToTags = new SerializableDictionary<Picture, ObservableCollection<Tag>>();

                // Insert system tags first so they are on the top
                foreach (Tag systemTag in SystemTags)
                {
                    TryAddTag(systemTag);
                }
                foreach (Tag tag in m_tagsToPictures.Keys)
                {
                    // Inserted in sorted order after All Tags. The Contains checks skip tags that
                    // are already registered, such as All Tags itself.
                    if (!m_tags.Contains(tag))
                    {
                        m_tags.Insert(GetInserAtIndex(tag), tag);
                    }
                    if (!m_stringToTags.ContainsKey(tag.Name.ToLower()))
                    {
                        m_stringToTags.Add(tag.Name.ToLower(), tag);
                    }

                    foreach (Picture picture in m_tagsToPictures[tag])
                    {
                        if (!m_picturesToTags.ContainsKey(picture))
                        {
                            m_picturesToTags.Add(picture, new ObservableCollection<Tag>());
                        }

                        if (!m_picturesToTags[picture].Contains(tag))
                        {
                            m_picturesToTags[picture].Add(tag);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tags the picture with each item without per-tag logging, then sends one log entry
        /// listing the non-system names, each followed by ;sep;. Example: [All Tags, Cats, Dogs]
        /// gives Cats;sep;Dogs;sep;. An empty list still sends one entry with an empty names
        /// string.
        /// </summary>
        public static void TagPicture(List<Tag> tags, Picture picture)
        {
            string names = string.Empty;

            foreach (Tag tag in tags)
            {
                TagPicture(tag, picture, false);

                if (SystemTags.Contains(tag) == false)
                {
                    names += tag.Name + ";sep;";
                }
            }

            var picUpload = new Web.WebService.Logs.Favorites.LogTagPicture(picture.ProviderType.DisplayName, picture[picture.PreviewSize].Url, names, false);
            picUpload.ExecuteBulk();
        }

        public static void TagPicture(Tag tag, Picture picture)
        {
            TagPicture(tag, picture, true);
        }

        /// <summary>
        /// Files the picture under All Tags and under the tag, and records the tag in the picture's
        /// own list. A log entry follows when logEvent is true.
        /// </summary>
        public static void TagPicture(Tag tag, Picture picture, bool logEvent)
        {
            if (!IsValidTagAndPicture(tag, picture, "TagPicture"))
            {
                return;
            }

            lock (m_lock)
            {
                // Swaps in the registered Tag with the same lowercased name, so Cats and cats
                // share one entry and one Count.
                if (m_stringToTags.ContainsKey(tag.Name.ToLower()))
                {
                    tag = m_stringToTags[tag.Name.ToLower()];
                }

                // This is checked before the adds below, because after them the picture is always
                // in the reverse index.
                if (!m_picturesToTags.ContainsKey(picture) && StateChanged != null)
                    StateChanged(picture.PreviewURL, true);

                // The picture is added to All Tags' list, but All Tags is not added to the
                // picture's own list here.
                AddPictureToTag(m_stringToTags[AllTags.Name.ToLower()], picture);
                AddPictureToTag(tag, picture);
                AddTagToPicture(tag, picture);
            }

            if (!logEvent)
                return;

            var picUpload = new Web.WebService.Logs.Favorites.LogTagPicture(picture.ProviderType.DisplayName, picture[picture.PreviewSize].Url, tag.Name, false);
            picUpload.ExecuteBulk();
        }

        public static void UntagPicture(Tag tag, Picture picture)
        {
            UntagPicture(tag, picture, true);
        }

        /// <summary>
        /// Removes the tag in both directions. When that leaves the picture with no reverse-index
        /// entry, the picture is also taken out of All Tags and StateChanged reports false.
        /// Example: a picture tagged only Cats loses Cats, Cats is deleted as empty, the picture
        /// leaves All Tags and the event fires. A picture tagged Cats and Dogs keeps its place in
        /// All Tags, and no event fires.
        /// </summary>
        public static void UntagPicture(Tag tag, Picture picture, bool logEvent)
        {
            lock (m_lock)
            {
                if (!IsValidTagAndPicture(tag, picture, "UntagPicture"))
                {
                    return;
                }

                RemovePictureFromTag(tag, picture);
                RemoveTagFromPicture(tag, picture);

                if (!m_picturesToTags.ContainsKey(picture))
                {
                    RemovePictureFromTag(m_stringToTags[AllTags.Name.ToLower()], picture);
                    if (StateChanged != null)
                        StateChanged(picture.PreviewURL, false);
                }
            }

            if (!logEvent)
                return;

            // The last argument is true here and false in TagPicture.
            var picUpload = new Web.WebService.Logs.Favorites.LogTagPicture(picture.ProviderType.DisplayName, picture[picture.PreviewSize].Url, tag.Name, true);
            picUpload.ExecuteBulk();
        }

        /// <summary>
        /// Resolves the name case-insensitively to the registered Tag. An unknown name does nothing
        /// and logs nothing.
        /// </summary>
        public static void RemoveTag(string tag)
        {
            if (!IsValidTag(tag, "RemoveTag"))
            {
                return;
            }

            if (m_stringToTags.ContainsKey(tag.ToLower()))
            {
                RemoveTag(m_stringToTags[tag.ToLower()]);
            }
        }

        /// <summary>
        /// Unlike UntagPicture, this removes only the picture side in the loop and then deletes the
        /// tag whole, so no per-picture Count updates are made. A system tag is never removed.
        /// </summary>
        public static void RemoveTag(Tag tag)
        {
            if (!IsValidTag(tag, "RemoveTag") || SystemTags.Contains(tag))
            {
                return;
            }
            {
                lock (m_lock)
                {
                    if (!m_tagsToPictures.ContainsKey(tag))
                    {
                        return;
                    }

                    // Walking this list is not disturbed by the loop body, which changes only
                    // picture-side lists and All Tags' list. DeleteTag then drops this tag's list
                    // whole.
                    foreach (Picture picture in m_tagsToPictures[tag])
                    {
                        RemoveTagFromPicture(tag, picture);

                        if (!m_picturesToTags.ContainsKey(picture))
                        {
                            RemovePictureFromTag(m_stringToTags[AllTags.Name.ToLower()], picture);
                            if (StateChanged != null)
                                StateChanged(picture.PreviewURL, false);
                        }
                    }
                    DeleteTag(tag);
                }

                // Sent after the lock is released.
                var picUpload = new Web.WebService.Logs.Favorites.LogTagRemoved(tag.Name);
                picUpload.ExecuteBulk();
            }
        }

        /// <summary>
        /// Removes a picture from every tag it carries and sends one removal log entry instead of
        /// one per tag.
        /// </summary>
        public static void RemovePicture(Picture picture)
        {
            if (!IsValidPicture(picture, "RemovePicture"))
            {
                return;
            }

            List<Tag> tags;

            {
                lock (m_lock)
                {
                    if (!m_picturesToTags.ContainsKey(picture))
                    {
                        return;
                    }

                    // The tags are copied first because UntagPicture changes the picture's list,
                    // and changing a collection while a foreach walks it throws.
                    tags = new List<Tag>();
                    foreach (Tag tag in m_picturesToTags[picture])
                    {
                        tags.Add(tag);
                    }

                    foreach (Tag tag in tags)
                    {
                        UntagPicture(tag, picture, false);
                    }
                }

                var picUpload = new Web.WebService.Logs.Favorites.LogPictureRemoved(picture[picture.PreviewSize].Url);
                picUpload.ExecuteBulk();
            }
        }

        /// <summary>
        /// When the names differ only in case, the Tag is renamed in place and its lowercased key
        /// in m_stringToTags stays valid, so renaming cats to Cats moves no pictures. Otherwise the
        /// new name resolves to an existing Tag, merging the two, or to a new Tag, and the Tag
        /// overload moves the pictures. An unknown old name only logs a warning.
        /// </summary>
        public static void RenameTag(string oldTagName, string newTagName)
        {
            lock (m_lock)
            {
                if (!m_stringToTags.ContainsKey(oldTagName.ToLower()))
                {
                    Log.Warn("Attempting to rename a non-existing tag: {0}", oldTagName);
                    return;
                }

                Tag oldTag = m_stringToTags[oldTagName.ToLower()];
                Tag newTag = (m_stringToTags.ContainsKey(newTagName.ToLower()) ? m_stringToTags[newTagName.ToLower()] : new Tag(newTagName));

                if (StringUtil.AreEqualIgnoreCase(oldTagName, newTagName))
                {
                    // Case insensitive search makes this unnecessary
                    // However, until I think of a better way, we will simply update the name on the view collection and the dictionary key

                    int index;
                    // Renames each list entry whose name matches the old name exactly.
                    for (index = 0; index < m_tags.Count; index++)
                    {
                        if (m_tags[index].Name == oldTag.Name)
                        {
                            m_tags[index].Name = newTagName;
                        }
                    }

                    // Also just rename the tag
                    oldTag.Name = newTagName;
                }
                else
                {
                    RenameTag(oldTag, newTag);
                }
            }
        }

        /// <summary>
        /// Moves every picture of oldTag to newTag, then deletes oldTag. A picture newTag already
        /// has is not added twice, so its Count rises only for new pictures. Nothing happens for
        /// equal tags, an unknown oldTag, or one whose IsEditable is false.
        /// </summary>
        public static void RenameTag(Tag oldTag, Tag newTag)
        {
            if (!IsValidTag(oldTag, "RenameTag") || !IsValidTag(newTag, "RenameTag"))
            {
                return;
            }
            if (oldTag.Equals(newTag))
            {
                return;
            }

            lock (m_lock)
            {
                if (!m_tagsToPictures.ContainsKey(oldTag) || !oldTag.IsEditable)
                {
                    return;
                }

                TryAddTag(newTag);

                foreach (Picture picture in m_tagsToPictures[oldTag])
                {
                    // A picture left with only All Tags loses its entry here, but AddTagToPicture
                    // recreates it at once, so no StateChanged is raised.
                    RemoveTagFromPicture(oldTag, picture);

                    AddTagToPicture(newTag, picture);
                    AddPictureToTag(newTag, picture);
                }

                DeleteTag(oldTag);
            }

            // Sent after the lock is released, using the names the tags have at that point.
            var picUpload =
                new Web.WebService.Logs.Favorites.LogTagRenamed(oldTag.Name, newTag.Name);
            picUpload.ExecuteBulk();
        }

        /// <summary>
        /// An unknown name is logged as an error and yields a new empty collection that is not part
        /// of the model, so later tagging does not show up in it.
        /// </summary>
        public static ObservableCollection<Picture> GetTagPictures(string tag)
        {
            if (IsValidTag(tag, "GetTagPictures"))
            {
                lock (m_lock)
                {
                    if (m_stringToTags.ContainsKey(tag.ToLower()))
                    {
                        return GetTagPictures(m_stringToTags[tag.ToLower()]);
                    }
                }
                if (Log.Error())
                {
                    Log.Error("Trying to get pictures for non existing tag {0}", tag);
                }
            }
            return new ObservableCollection<Picture>();
        }

        /// <summary>
        /// Returns the model's own collection, so a view bound to it sees later changes. Editing it
        /// directly would bypass Count and the reverse index.
        /// </summary>
        public static ObservableCollection<Picture> GetTagPictures(Tag tag)
        {
            if (IsValidTag(tag, "GetTagPictures"))
            {
                lock (m_lock)
                {
                    if (m_tagsToPictures.ContainsKey(tag))
                    {
                        return m_tagsToPictures[tag];
                    }
                }
                if (Log.Error())
                {
                    Log.Error("Trying to get pictures for non existing tag {0}", tag.Name);
                }
            }
            return new ObservableCollection<Picture>();
        }

        /// <summary>
        /// Returns the live list from the reverse index, which after Load includes All Tags. An
        /// unknown or null picture gives a new empty collection.
        /// </summary>
        public static ObservableCollection<Tag> GetPictureTags(Picture picture)
        {
            if (IsValidPicture(picture, "GetPictureTags"))
            {
                lock (m_lock)
                {
                    if (m_picturesToTags.ContainsKey(picture))
                    {
                        return m_picturesToTags[picture];
                    }
                }
            }
            return new ObservableCollection<Tag>();
        }

        /// <summary>
        /// A picture is in favorites while it has a reverse-index entry; RemoveTagFromPicture drops
        /// that entry once no tag, or only All Tags, is left.
        /// </summary>
        public static bool IsPictureInFavorites(Picture picture)
        {
            bool retVal;

            {
                lock (m_lock)
                {
                    retVal = IsValidPicture(picture, "IsPictureInFavorites") && m_picturesToTags.ContainsKey(picture);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Toggles a tag on a picture. If a picture has the tag it will be removed. If a picture
        /// does not have the tag it will be added to it.
        /// </summary>
        public static void TagOrUntagPicture(Tag tag, Picture picture)
        {
            // The lock covers both the check and the chosen call, so another thread cannot change
            // the picture's tags in between. Either branch sends a log entry.
            lock (m_lock)
            {
                if (IsPictureTagged(tag, picture))
                {
                    UntagPicture(tag, picture);
                }
                else
                {
                    TagPicture(tag, picture);
                }
            }
        }

        /// <summary>
        /// Writes only the tag-to-pictures map; Load rebuilds the other structures from it.
        /// </summary>
        public static void Save()
        {
            if (m_serializer == null)
                return;
                {
                lock (m_lock)
                {
                    m_serializer.Data.TagsToPictures = m_tagsToPictures;
                    m_serializer.Save();
                }
            }
        }
    }
}
