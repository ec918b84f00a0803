namespace Galvitix.Core.Web.WebService.Logs
{
    /// <summary>
    /// A usage log whose URL takes a width as {0} and a height as {1}
    /// </summary>
    internal abstract class LogWidthHeightParams : LogEvent
    {
        protected LogWidthHeightParams(string width, string height)
        {
            Width = width;
            Height = height;
        }

        public string Width { get; private set; }

        public string Height { get; private set; }

        public override WebServiceResponse InternalExecute()
        {
            return GetResponseFromUrlFormat<WebServiceResponse>(URL, Width, Height);
        }
    }
}
