/*
 * Shows an existing tag name and exposes the text typed into the new-name box as NewName, read
 * straight from the control.
 */
using System.Windows.Controls;

namespace Galvitix.Core.Client.Controls
{
    internal partial class RenameTagControl : UserControl
    {
        public RenameTagControl(string tagName)
            : base()
        {
            InitializeComponent();

            this.txtTagName.Text = tagName;
        }

        public string NewName
        {
            get { return this.txtNewName.Text; }
        }
    }
}
