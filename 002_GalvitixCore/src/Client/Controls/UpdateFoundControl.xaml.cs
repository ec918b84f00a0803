/*
 * Shows an update notice with the current and new version strings, and shows or collapses the
 * Vista note section according to the constructor flag.
 */
using System.Windows;
using System.Windows.Controls;
using Galvitix.Core.Providers;
using Galvitix.Core.Settings.App;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Client.Controls
{
    /// <summary>
    /// Interaction logic for UpdateFoundControl.xaml
    /// </summary>
    partial class UpdateFoundControl
    {
        public UpdateFoundControl(bool showVistaNote, string currentVersion, string newVersion)
        {
            InitializeComponent();

            // Collapsed rather than Hidden, so the note takes no layout space when it is off.
            dockVistaNote.Visibility = showVistaNote ? Visibility.Visible : Visibility.Collapsed;
            txtCurrentVersion.Text = currentVersion;
            txtNewVersion.Text = newVersion;
        }
   }
}
