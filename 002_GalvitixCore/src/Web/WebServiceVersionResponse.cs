/*
 * A web-service response that also carries a Version string.
 */
namespace Galvitix.Core.Web
{
  internal class WebServiceVersionResponse : WebServiceResponse
  {
    public string Version { get; set; }
  }
}
