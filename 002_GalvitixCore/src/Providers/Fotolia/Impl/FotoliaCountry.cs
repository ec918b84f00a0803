/*
 * A plain data holder with a settable integer Id and string Name.
 */
namespace Galvitix.Core.Providers.Fotolia.Impl
{
    internal class FotoliaCountry
    {
        public FotoliaCountry()
        {
        }

        public int Id { get; set; }
        public string Name { get; set; }
    }
}
