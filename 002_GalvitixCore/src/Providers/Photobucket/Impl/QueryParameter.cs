using System;
using System.Collections.Generic;
using System.Globalization;

namespace Galvitix.Core.Providers.Photobucket.Impl
{
    /// <summary>
    /// One name=value pair of a request's query string; the value is kept as invariant text.
    /// </summary>
    internal class QueryParameter
    {
        public QueryParameter(string name, object value)
        {
            Name = name;
            Value = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public string Name { get; private set; }
        public string Value { get; private set; }
    }

    /// <summary>
    /// Orders parameters by name, then by value, ordinally, as OAuth signing and the request
    /// URLs need them.
    /// </summary>
    internal class QueryParameterComparer : IComparer<QueryParameter>
    {
        public int Compare(QueryParameter x, QueryParameter y)
        {
            int result = string.CompareOrdinal(x.Name, y.Name);
            return result != 0 ? result : string.CompareOrdinal(x.Value, y.Value);
        }
    }
}
