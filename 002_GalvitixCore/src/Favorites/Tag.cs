using System;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Favorites
{
    /// <summary>
    /// This is the XmlSerializable tag class.
    /// </summary>
    public class Tag
    {
        #region Constants
        private const string ALL_TAGS = "All Tags";
        #endregion

        /// <summary>
        /// The amoumt of pictures in this tag.
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        /// The tag name.
        /// </summary>
        public string Name { get; set; }

        public Tag()
        {
            Count = 0;
            Name = String.Empty;
        }

        public Tag(string name)
        {
            Count = 0;
            Name = name;
        }

        /// <summary>
        /// Indicates whether the tag is editable or not. The "All Tags" tag is not editable.
        /// </summary>
        /// <value>
        /// <b>True</b> if this tag is editable; otherwise, <b>false</b>.
        /// </value>
        public bool IsEditable
        {
            get
            {
                // The check is case-sensitive, while Equals ignores case, so "all tags" counts as
                // editable yet equals "All Tags".
                return Name != ALL_TAGS;
            }
        }

        #region Override methods

        /// <summary>
        /// Tags with the same name in any letter case are equal, and Count plays no part in
        /// equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Tag && ((Tag) obj).Name.AreEqualIgnoreCase(Name);
        }

        public override int GetHashCode()
        {
            // Hashes the lowercased name so that tags equal under Equals land in the same bucket;
            // a null Name throws here.
            return Name.ToLower().GetHashCode();
        }


        public override string ToString()
        {
            return Name;
        }

        #endregion
    }
}
