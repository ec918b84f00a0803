/*
 * Adds six string properties to the base response, named title, desc1, desc2, dispurl, url and
 * dir; each is null until set.
 */
#region Using Directives

#region .NET
using System.Windows;

using Galvitix.Core.Utils;
using Galvitix.Core.Pictures;
#endregion

#endregion

namespace Galvitix.Core.Web
{
	class WebServiceTextAdResponse : WebServiceResponse
	{
		public string title { get; set; }
		public string desc1 { get; set; }
		public string desc2 { get; set; }
		public string dispurl { get; set; }
		public string url { get; set; }
		public string dir { get; set; }
	}
}
