/*
 * Dialog content for renaming a preset: it shows the current name given to the constructor and
 * returns whatever the user typed as NewName, with no validation, so the name may be empty.
 */
using System.Windows.Controls;

namespace Galvitix.Core.Client.Controls
{
    /// <summary>
    /// Interaction logic for RenameCustomPresetControl.xaml
    /// </summary>
    internal partial class RenameCustomPresetControl : UserControl
    {
        #region Constructor

        public RenameCustomPresetControl(string presetName)
        {
            this.InitializeComponent();

            this.txtPresetName.Text = presetName;
        }

        #endregion

        #region Properties

        public string NewName
        {
            get
            {
                return this.txtNewName.Text;
            }
        }

        #endregion
    }
}
