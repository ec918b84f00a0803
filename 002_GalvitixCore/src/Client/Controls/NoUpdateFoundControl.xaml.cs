namespace Galvitix.Core.Client.Controls
{
    /// <summary>
    /// Interaction logic for NoUpdateFoundControl.xaml
    /// </summary>
    partial class NoUpdateFoundControl
    {
        public NoUpdateFoundControl()
        {
            InitializeComponent();
        }
    }
}
