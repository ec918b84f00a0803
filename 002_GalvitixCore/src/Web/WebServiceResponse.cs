namespace Galvitix.Core.Web
{
    /// <summary>
    /// The reply of a web service call: whether it succeeded, and why not.
    /// </summary>
    internal class WebServiceResponse
    {
        public bool Success { get; set; }
        public ErrorCode ErrorCode { get; set; }
    }
}
