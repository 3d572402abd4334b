/*
 * Compares two string collections as sets, with null equal to empty and order and repeats ignored;
 * ["a","a","b"] equals ["b","a"], while ["a"] differs from ["a","b"].
 */
using System.Collections.Generic;
using System.Linq;

namespace Bratalor.Insights.Cloud.Domain.Common
{
public static class ListMatcher
{
public static bool Equals(IEnumerable<string> list1, IEnumerable<string> list2)
{
var list1IsEmpty = list1 == null || list1.Any() == false;
var list2IsEmpty = list2 == null || list2.Any() == false;

if (list1IsEmpty && list2IsEmpty)
{
return true;
}

if (list1IsEmpty && !list2IsEmpty)
{
return false;
}

if (!list1IsEmpty && list2IsEmpty)
{
return false;
}

var hashSet1 = new HashSet<string>(list1);
var hashSet2 = new HashSet<string>(list2);
return hashSet1.SetEquals(hashSet2);
}
}
}
