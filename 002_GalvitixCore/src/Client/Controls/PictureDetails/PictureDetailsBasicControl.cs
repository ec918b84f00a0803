using System;
using System.Windows;
using System.Windows.Controls;
using Galvitix.Core.Pictures;
using Galvitix.Core.Providers;
using Size = Galvitix.Core.Pictures.Size;

namespace Galvitix.Core.Client.Controls.PictureDetails
{
    /// <summary>
    /// Details of a picture that has none worth a panel: DetailsControl hides its expander for
    /// it, so it shows nothing.
    /// </summary>
    internal class PictureDetailsBasicControl : UserControl, IProviderPictureDetailsControl
    {
        public event Action OpenUrl;
        public event Action OpenLicense;
        public event Action OpenCopyright;

        UIElement IProviderPictureDetailsControl.PictureDetailsControl
        {
            get { return this; }
        }

        public void SetDetails(Picture picture, Size size)
        {
        }
    }
}
