/*
 * Web-service log call reporting a tag rename. The constructor stores the old and new tag.
 * InternalExecute passes them to GetResponseFromUrlFormat as the {0} and {1} arguments of the URL
 * template, in that order.
 */
namespace Galvitix.Core.Web.WebService.Logs.Favorites
{
    internal class LogTagRenamed : WebService
    {
        public LogTagRenamed(string tag, string newTag)
        {
            Tag = tag;
            NewTag = newTag;
        }

        protected override string URL
        {
            get { return "logs/favorites/tagRenamed?tag={0}&new_tag={1}"; }
        }

        protected override string Name
        {
            get { return "LogTagRenamed"; }
        }

        public string Tag
        {
            get;
            private set;
        }

        public string NewTag
        {
            get;
            private set;
        }

        public override WebServiceResponse InternalExecute()
        {
            return GetResponseFromUrlFormat<WebServiceResponse>(URL, Tag, NewTag);
        }
    }
}
