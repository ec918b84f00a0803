namespace Galvitix.Core.Client.Windows.Docking
{
    using System.Windows;
    using System.Xml.Serialization;

    using FormsScreen = System.Windows.Forms.Screen;

    /// <summary>
    /// State class. Used to save the state of a docked window.
    /// </summary>
    public class DockableWindowState
    {
        /// <summary>
        /// Default dock size for new instances, in pixels.
        /// </summary>
        private const int DEFAULT_DOCK_SIZE = 271;

        /// <summary>
        /// Gets or sets the window state.
        /// </summary>
        public WindowState WindowState { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the window was docked before it was minimized.
        /// </summary>
        public bool IsDockedPreMin { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the window was docked before it was maximized.
        /// </summary>
        public bool IsDockedPreMax { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the docked window hides itself.
        /// </summary>
        public bool IsAutoHide { get; set; }

        /// <summary>
        /// Gets or sets the edge the window docks to.
        /// </summary>
        public DockingPosition DockingPosition { get; set; }

        /// <summary>
        /// Gets or sets the width (or height, on the top and bottom edges) of the docked window,
        /// in pixels.
        /// </summary>
        public int DockSize { get; set; }

        /// <summary>
        /// Gets or sets the screen the window docks on; not saved, so null after a load, which
        /// means the screen the window is on.
        /// </summary>
        [XmlIgnore]
        public FormsScreen Screen { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DockableWindowState"/> class.
        /// </summary>
        public DockableWindowState()
        {
            WindowState = WindowState.Normal;
            DockingPosition = DockingPosition.Right;
            DockSize = DEFAULT_DOCK_SIZE;
        }
    }
}
