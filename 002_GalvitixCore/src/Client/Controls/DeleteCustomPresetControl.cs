/*
 * Content for deleting a custom preset that shows the preset's name. The constructor loads the
 * markup, Connect binds the single Run, and the given name is written into it.
 */
namespace Galvitix.Core.Client.Controls {
    internal class DeleteCustomPresetControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {

        internal System.Windows.Documents.Run txtPresetName;

        private bool _contentLoaded;

        public DeleteCustomPresetControl(string presetName) {
            this.InitializeComponent();
            // This must follow InitializeComponent, because txtPresetName stays null until Connect
            // has assigned it.
            this.txtPresetName.Text = presetName;
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (this._contentLoaded) {
                return;
            }
            this._contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Dalmevo.Core;component/client/controls/deletecustompresetcontrol.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
                this.txtPresetName = ((System.Windows.Documents.Run)(target));
                return;
            }
            this._contentLoaded = true;
        }
    }
}
