/*
 * Extension that joins the items' ToString results with commas and no spaces, e.g. [1, 2, 3] gives
 * 1,2,3; null or empty input gives null, not an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bratalor.Central.WebClient.Infrastructure.Common
{
    internal static class ListToCommaSeperatedValueConverter
    {
        public static string ConvertToCommaSeperatedValues<T>(this IEnumerable<T> list)
        {
            if (list is null)
                return null;

            if (!list.Any())
                return null;

            return String.Join(',', list.Select(i => i.ToString()));
        }
    }
}
