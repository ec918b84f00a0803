/*
 * A context menu for a preview window. It forwards clicks on its always-on-top and close items as
 * parameterless events, and the owner pushes the checked and enabled state of the always-on-top
 * item through two write-only properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace Galvitix.Core.Client.Menus
{
    internal partial class PreviewMenu
    {
        public event Action AlwaysOnTop;
		public event Action Close;

        public PreviewMenu()
        {
            InitializeComponent();
            this.Style = (Style)FindResource(typeof(ContextMenu));
        }

        /// <summary>
        /// Write-only, so the item's state can be pushed in but not read back through this class.
        /// </summary>
        public bool IsAlwaysOnTop
        {
            set
            {
                itemAlwaysOnTop.IsChecked = value;
            }
        }

        public bool IsAlwaysOnTopEnabled
        {
            set
            {
                itemAlwaysOnTop.IsEnabled = value;
            }
        }

        private void AlwaysOnTop_Click(object sender, RoutedEventArgs e)
        {
            if (AlwaysOnTop != null)
            {
                AlwaysOnTop();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            if (Close != null)
            {
                Close();
            }
        }
    }
}
