/*
 * Compares two string lists as sets, with null and empty counting as equal to each other.
 */
namespace Bratalor.Central.Cloud.Domain.Common
{
    public static class ListMatcher
    {
        public static bool Equals(IEnumerable<string> list1, IEnumerable<string> list2)
        {
            var list1IsEmpty = list1 == null || !list1.Any();
            var list2IsEmpty = list2 == null || !list2.Any();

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

            // Order and repeats are ignored, and the comparison is case-sensitive. So
            // ["a","b","a"] equals ["b","a"] but does not equal ["A","b"].
            var hashSet1 = new HashSet<string>(list1);
            var hashSet2 = new HashSet<string>(list2);
            return hashSet1.SetEquals(hashSet2);
        }
    }
}
