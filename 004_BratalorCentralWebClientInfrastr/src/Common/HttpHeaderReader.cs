/*
 * Reads one header value, returning null for null headers, a missing key or a null value list.
 * SingleOrDefault returns null for an empty list and throws if several values are present.
 */
using System.Collections.Generic;
using System.Linq;

namespace Bratalor.Central.WebClient.Infrastructure.Common
{
    public static class HttpHeaderReader
    {
        public static string GetValue(IReadOnlyDictionary<string, IEnumerable<string>> headers, string key)
        {
            if (headers is null)
                return null;

            if (!headers.ContainsKey(key))
                return null;

            var value = headers[key];
            if (value is null)
                return null;

            return value.SingleOrDefault();
        }
    }
}
