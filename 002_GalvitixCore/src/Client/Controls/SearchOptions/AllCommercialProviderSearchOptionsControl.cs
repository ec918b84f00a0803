/*
 * Declares an empty internal class in the search options namespace; it holds no state and defines
 * no behavior.
 */
using System.Windows;
using Galvitix.Core.Logging;
using Galvitix.Core.Providers.All;
using Galvitix.Core.Serialization;
using Galvitix.Core.Utils;
using Galvitix.Core.Web.WebService.Logs;
using System.Windows.Media.Animation;
using log4net;


namespace Galvitix.Core.Client.Controls.SearchOptions
{
    internal class AllCommercialProviderSearchOptionsControl
    {
    }
}
