/*
 * Lazily yields the first element for each key, in source order; keys 1, 2, 1, 3 yield the first,
 * second and fourth elements.
 */
using System;
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.Common
{
public static class LinqExtensions
{
public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
{
HashSet<TKey> seenKeys = new HashSet<TKey>();

foreach (TSource element in source)
{
if (seenKeys.Add(keySelector(element)))
{
yield return element;
}
}
}
}
}
