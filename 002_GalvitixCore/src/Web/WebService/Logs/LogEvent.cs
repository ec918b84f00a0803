namespace Galvitix.Core.Web.WebService.Logs
{
    /// <summary>
    /// Base of the usage logs that carry either no arguments or a width and height
    /// </summary>
    internal abstract class LogEvent : WebService
    {
    }
}
