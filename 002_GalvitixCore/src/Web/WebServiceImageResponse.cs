/*
 * A web service response that also carries a WPF ImageSource.
 */
using System.Windows.Media;

namespace Galvitix.Core.Web
{
    internal class WebServiceImageResponse : WebServiceResponse
    {
        public ImageSource ImageSource { get; set; }
    }
}
