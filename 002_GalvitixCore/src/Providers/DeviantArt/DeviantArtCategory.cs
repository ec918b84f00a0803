/*
 * Names a category by short name, full name and path; ToString, equality and hash code all go by
 * FullName alone.
 */
namespace Galvitix.Core.Providers.DeviantArt
{
    public class DeviantArtCategory
    {
        public string Name { get; set; }
        public string FullName { get; set; }
        public string FullPath { get; set; }

        public override string ToString()
        {
            return FullName;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            string s = obj.ToString();

            // Compares FullName to the other object's ToString, so a category equals a string
            // holding its full name.
            return (s == null ? FullName == null : FullName == s);
        }

        public override int GetHashCode()
        {
            return FullName == null ? 0 : FullName.GetHashCode();
        }
    }
}
