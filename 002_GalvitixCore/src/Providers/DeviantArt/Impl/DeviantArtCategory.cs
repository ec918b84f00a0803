/*
 * Models a category as a node in a chain linked through ParentCategory, and builds full names and
 * slash-separated paths by walking up to the root. DeviantArtRelativeCategory adds a child list
 * and can be turned back into a plain category. Equality and hashing use Path alone.
 */
using System;
using Galvitix.Core.Collections;

namespace Galvitix.Core.Providers.DeviantArt.Impl
{
    class DeviantArtCategory
    {
        public string Path            { get; set; }
        public string Name            { get; set; }
        public DeviantArtCategory ParentCategory { get; set; }
        public DeviantArtCategory()
        {
        }

        public DeviantArtCategory(String name, String path, DeviantArtCategory parentCategory)
        {
            Path           = path;
            Name           = name;
            ParentCategory = parentCategory;
        }

        /// <summary>
        /// Recurses to the root and joins the names with a backslash: a root named "Art" with a
        /// child named "Digital" gives "Art\Digital".
        /// </summary>
        public String FullName
        {
            get
            {
                if (ParentCategory == null)
                {
                    return Name;
                }
                else
                {
                    return ParentCategory.FullName + "\\" + Name;
                }
            }
        }

        public String FullPath
        {
            get
            {
                if (ParentCategory == null)
                {
                    return Path;
                }
                else
                {
                    // Concatenating the parent object calls its ToString, so this gives the same
                    // chain as ToString: a root with path "a" and a child with path "b" gives
                    // "a/b".
                    return ParentCategory + "/" + Path;
                }
            }
        }

        public override String ToString()
        {
            if (ParentCategory == null)
            {
                return Path;
            }
            else
            {
                return ParentCategory + "/" + Path;
            }
        }

        /// <summary>
        /// Parents are not compared, so two categories with the same Path but different chains are
        /// equal. A null obj or an object of another type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is DeviantArtCategory)
            {
                DeviantArtCategory other = (DeviantArtCategory)obj;
                if (other.Path == Path)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This agrees with Equals because both use only Path. Path must be non-null here, since
        /// the call is made on it directly.
        /// </summary>
        public override int GetHashCode()
        {
            return Path.GetHashCode();
        }
    }

    class DeviantArtRelativeCategory : DeviantArtCategory
    {
        public SealableList<DeviantArtCategory> ChildCategories { get; private set; }

        public DeviantArtRelativeCategory(String name, String path, DeviantArtCategory parentCategory) :
            base(name, path, parentCategory)
        {
            ChildCategories = new SealableList<DeviantArtCategory>();
        }

        /// <summary>
        /// Copies the name, the path and the same parent reference into a plain category; the child
        /// list is not carried over.
        /// </summary>
        public DeviantArtCategory ToDeviantArtCategory()
        {
            return new DeviantArtCategory(Name, Path, ParentCategory);
        }
    }
}
