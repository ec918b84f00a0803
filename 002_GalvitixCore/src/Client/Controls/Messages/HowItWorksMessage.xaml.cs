/*
 * Code-behind for a message control derived from MessageBase; its constructor only loads the
 * markup-defined content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Galvitix.Core.Client.Resources;

namespace Galvitix.Core.Client.Controls.Messages
{
    internal partial class HowItWorksMessage : MessageBase
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public HowItWorksMessage()
        {
            InitializeComponent();
        }
    }
}
