namespace Galvitix.Core.Providers.SmugMug.Impl
{
    internal class SmugMugCopyright
    {
        public string Url { get; set; }
        public string Text { get; set; }
    }
}
