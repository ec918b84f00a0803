/*
 * A web-service call that POSTs a JSON string of collected log events to the bulk events endpoint.
 */
namespace Galvitix.Core.Web.WebService.Logs
{
  internal class LogBulkEvents : WebService
  {
    readonly string m_json;

    public LogBulkEvents(string json)
    {
      m_json = json;
    }

    protected override string URL
    {
      // The {0} placeholder receives the JSON passed to the constructor.
      get { return "logs/bulkEvents?json={0}"; }
    }

    protected override string Name
    {
      get { return "LogBulkEvents"; }
    }

    protected override bool SupportsBulk
    {
      // This call reports that it does not support bulk.
      get { return false; }
    }

    public override WebServiceResponse InternalExecute()
    {
      return GetResponseFromUrlFormat<WebServiceResponse>(false, URL, Method.POST, m_json);
    }
  }
}
