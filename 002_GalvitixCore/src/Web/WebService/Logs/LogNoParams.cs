namespace Galvitix.Core.Web.WebService.Logs
{
    /// <summary>
    /// A usage log whose URL takes no arguments
    /// </summary>
    internal abstract class LogNoParams : LogEvent
    {
        public override WebServiceResponse InternalExecute()
        {
            return GetResponseFromUrlFormat<WebServiceResponse>(URL);
        }
    }
}
