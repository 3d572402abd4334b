/*
 * Compares two string lists as sets. Null and empty count as equal, and order and repeats are
 * ignored, so ["a","a","b"] equals ["b","a"], while ["a"] differs from an empty list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Bratalor.Lucid.Cloud.Domain.Common
{
    public static class ListMatcher
    {
        public static bool Equals(IEnumerable<string> list1, IEnumerable<string> list2)
        {
            var isList1Null = list1 == null || !list1.Any();
            var isList2Null = list2 == null || !list2.Any();
            if (isList1Null && isList2Null)
            {
                return true;
            }

            if (isList1Null && !isList2Null)
            {
                return false;
            }

            if (!isList1Null && isList2Null)
            {
                return false;
            }

            var set1 = new HashSet<string>(list1);
            var set2 = new HashSet<string>(list2);
            return set1.SetEquals(set2);
        }
    }
}
