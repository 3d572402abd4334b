/*
 * Converts between lists and comma-separated strings. An empty input in either direction gives
 * null, not an empty result.
 */
namespace Bratalor.Central.Cloud.Domain.Common
{
    public static class ListToCommaSeperatedValueConverter
    {
        public static string ConvertToCommaSeperatedValues<T>(this IEnumerable<T> list)
        {
            if (list == null || !list.Any())
            {
                return null;
            }


            // Uses each element's ToString with no spaces added, so [1,2,3] becomes "1,2,3".
            return string.Join(',', list.Select(i => i.ToString()));
        }

        public static IEnumerable<string> ConvertCommaSeperatedValuesToList(this string commaSeperatedValues)
        {
            if (string.IsNullOrEmpty(commaSeperatedValues))
            {
                return null;
            }

            // Removes every space, not only those around commas, so "a b, c" gives ["ab","c"].
            // Empty pieces are dropped, so ",," falls through to the null return below.
            var list = commaSeperatedValues.Replace(" ", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            if (list.IsNullOrEmpty())
            {
                return null;
            }

            return list;
        }
    }
}
