using System.Windows.Controls;

namespace Galvitix.Core.Client.Controls
{
    /// <summary>
    /// Asks whether a tag is to be deleted.
    /// </summary>
    internal partial class DeleteTagControl : UserControl
    {
        public DeleteTagControl(string tagName)
        {
            InitializeComponent();
            this.txtTagName.Text = tagName;
        }
    }
}
