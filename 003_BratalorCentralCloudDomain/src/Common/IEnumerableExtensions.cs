/*
 * Holds collection helpers: an emptiness test that accepts null, and a check that a string list
 * has no blank or repeated entries.
 */
namespace Bratalor.Central.Cloud.Domain.Common
{
    public static class IEnumerableExtensions
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumeration)
        {
            if (enumeration == null)
            {
                return true;
            }

            if (!enumeration.Any())
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// paramName is required and appears in the error messages. A null or empty list passes.
        /// Blank entries are checked before duplicates, so ["a","","a"] reports empty entries.
        /// Duplicates are found with default, case-sensitive string equality.
        /// </summary>
        public static void ValidateUniqueWithoutEmptyEntries(this IEnumerable<string> enumeration, string paramName)
        {
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(paramName, nameof(paramName));

            if (enumeration.IsNullOrEmpty())
            {
                return;
            }

            if (enumeration.Any(s => string.IsNullOrEmpty(s)))
            {
                throw new ArgumentException(paramName + " cannot have empty entries.");
            }

            if (enumeration.Count() != enumeration.Distinct().Count())
            {
                throw new ArgumentException(paramName + " cannot have duplicate entries.");
            }
        }
    }
}
