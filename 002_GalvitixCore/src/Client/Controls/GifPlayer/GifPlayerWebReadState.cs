namespace Galvitix.Core.Client.Controls.GifPlayer
{
    using System.IO;
    using System.Net;

    /// <summary>
    /// Helper class that carries state information regarding the Gif reading.
    /// </summary>
    internal class GifPlayerWebReadState
    {
        /// <summary>
        /// Gets or sets Web request.
        /// </summary>
        public WebRequest WebRequest { get; set; }

        /// <summary>
        /// Gets or sets Memory stream.
        /// </summary>
        public MemoryStream MemoryStream { get; set; }

        /// <summary>
        /// Gets or sets Read stream.
        /// </summary>
        public Stream ReadStream { get; set; }

        /// <summary>
        /// Gets or sets Buffer.
        /// </summary>
        public byte[] Buffer { get; set; }
    }
}
