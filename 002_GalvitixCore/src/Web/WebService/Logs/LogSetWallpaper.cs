/*
 * Sends the logs/setWallpaper call, which has no parameters. Only the path and the name are set
 * here; LogNoParams does the rest.
 */
namespace Galvitix.Core.Web.WebService.Logs
{
    internal class LogSetWallpaper : LogNoParams
    {
        protected override string URL
        {
            get { return "logs/setWallpaper"; }
        }

        protected override string Name
        {
            get { return "LogSetWallpaper"; }
        }
    }
}
