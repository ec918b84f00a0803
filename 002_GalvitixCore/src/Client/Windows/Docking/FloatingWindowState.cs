namespace Galvitix.Core.Client.Windows.Docking
{
    using System.Security.Permissions;
    using System.Windows;

    using Galvitix.Core;

    using Microsoft.Win32;

    using FormsScreen = System.Windows.Forms.Screen;

    /// <summary>
    /// State class. Used to save instances of floating window state.
    /// </summary>
    public class FloatingWindowState
    {
        /// <summary>
        /// Default width for new instances.
        /// </summary>
        private const int DEFAULT_WIDTH = 271;
        
        /// <summary>
        /// Default height for new instances.
        /// </summary>
        private const int DEFAULT_HEIGHT = 655;

        /// <summary>
        /// Instance width.
        /// </summary>
        private double m_width;
        
        /// <summary>
        /// Instance height.
        /// </summary>
        private double m_height;

        /// <summary>
        /// Gets or sets the window top.
        /// </summary>
        public double Top { get; set; }
        
        /// <summary>
        /// Gets or sets the window left.
        /// </summary>
        public double Left { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the window should behave as topmost.
        /// </summary>
        public bool Topmost { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the window should provide the window to the task switcher.
        /// </summary>
        public bool ShowInAltTab { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether the window should be visible in the Windows taskbar.
        /// </summary>
        public bool ShowInTaskbar { get; set; }

        /// <summary>
        /// Gets or sets the window width.
        /// </summary>
        public double Width
        {
            get
            {
                if (!(m_width <= 0d))
                {
                    return m_width;
                }
                
                return DEFAULT_WIDTH;
            }
            set
            {
                // Zero or negative values are stored as DEFAULT_WIDTH, so 0 or -5 becomes 271.
                m_width = (value <= 0d) ? DEFAULT_WIDTH : value;
            }
        }

        /// <summary>
        /// Gets or sets the window height.
        /// </summary>
        public double Height
        {
            get
            {
                if (!(m_height <= 0d))
                {
                    return m_height;
                }
                
                return DEFAULT_WIDTH;
            }
            set
            {
                // Zero or negative values are stored as DEFAULT_HEIGHT, so 0 becomes 655.
                m_height = (value <= 0d) ? DEFAULT_HEIGHT : value;
            }
        }        

        /// <summary>
        /// Initializes a new instance of the <see cref="FloatingWindowState"/> class.
        /// </summary>
        public FloatingWindowState()
        {
            // Width and Height must be set before Left and Top, because the centering below reads
            // them.
            Width = DEFAULT_WIDTH; 
            Height = DEFAULT_HEIGHT;
            
            // Centers the window on the primary screen's pixel bounds. For a 1920-wide screen at
            // Left 0, this gives (1920 - 271) / 2 = 824.5.
            Left = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Left + (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - Width) / 2;
            Top = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Top + (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - Height) / 2;
            Topmost = true;
            ShowInAltTab = true;
            ShowInTaskbar = true;
        }

        /// <summary>
        /// Determines whether two state instances are the same.
        /// </summary>
        /// <param name="obj">The instance to compare with this instance.</param>
        /// <returns>true if the two state instances are the same, otherwhise false.</returns>
        public override bool Equals(object obj)
        {
            // Null and objects of any other type compare unequal.
            if (obj is FloatingWindowState)
            {
                FloatingWindowState state = (FloatingWindowState)obj;
                // Doubles are compared exactly, so positions that differ only by rounding count as
                // different states.
                return Top == state.Top && Left == state.Left && Width == state.Width && Height == state.Height
                    && Topmost == state.Topmost && ShowInAltTab == state.ShowInAltTab && ShowInTaskbar == state.ShowInTaskbar;
            }
            return false;
        }

        /// <summary>
        /// Get the hashcode of this state instance.
        /// </summary>
        /// <returns>Hashcode of this state instance.</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + Top.GetHashCode();
                hash = hash * 31 + Left.GetHashCode();
                hash = hash * 31 + Width.GetHashCode();
                hash = hash * 31 + Height.GetHashCode();
                hash = hash * 31 + Topmost.GetHashCode();
                hash = hash * 31 + ShowInAltTab.GetHashCode();
                hash = hash * 31 + ShowInTaskbar.GetHashCode();
                return hash;
            }
        }
    }
}
