using System;
using System.Windows;
using Galvitix.Core.Pictures;
using Size = Galvitix.Core.Pictures.Size;

namespace Galvitix.Core.Providers
{
    /// <summary>
    /// The control that shows a picture's details in the preview.
    /// </summary>
    internal interface IProviderPictureDetailsControl
    {
        event Action OpenUrl;
        event Action OpenLicense;
        event Action OpenCopyright;

        /// <summary>
        /// The element that is put into the preview
        /// </summary>
        UIElement PictureDetailsControl { get; }

        void SetDetails(Picture picture, Size size);
    }
}
