using System;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Settings.App
{
    /// <summary>
    /// Represents the settings of the preview window
    /// </summary>
    public class PreviewSettings
    {
        /// <summary>
        /// The value of <see cref="Top"/> and <see cref="Left"/> while no position was saved.
        /// </summary>
        private const double NO_POSITION = -10000;

        /// <summary>
        /// Gets or sets a value indicating whether the picture is stretched to the window
        /// </summary>
        public bool StretchImage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the picture details are expanded
        /// </summary>
        public bool IsPictureDetailsExpanded { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the preview window stays on top
        /// </summary>
        public bool IsAlwaysOnTop { get; set; }

        /// <summary>
        /// Gets or sets the width of the preview window
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Gets or sets the height of the preview window
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// Gets or sets the top of the preview window, -10000 while no position was saved
        /// </summary>
        public double Top { get; set; }

        /// <summary>
        /// Gets or sets the left of the preview window, -10000 while no position was saved
        /// </summary>
        public double Left { get; set; }

        /// <summary>
        /// Gets or sets the real name the user sends pictures by e-mail with
        /// </summary>
        public String RealName { get; set; }

        /// <summary>
        /// Gets or sets the folder pictures are saved to
        /// </summary>
        public String SaveToFolder { get; set; }

        /// <summary>
        /// Constructs <see cref="PreviewSettings"/>
        /// </summary>
        public PreviewSettings()
        {
            // Default values
            StretchImage = false;
            IsPictureDetailsExpanded = true;
            IsAlwaysOnTop = false;
            Width = 640;
            Height = 480;
            Top = NO_POSITION;
            Left = NO_POSITION;
            RealName = null;
            SaveToFolder = FolderUtil.DefaultSaveToFolder;
        }
    }
}
