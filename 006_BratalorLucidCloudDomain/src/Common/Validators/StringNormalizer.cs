/*
 * Trims a string and turns null, empty or whitespace-only input into null.
 */
namespace Bratalor.Lucid.Cloud.Domain.Common.Validators
{
    public static class StringNormalizer
    {

        public static string Normalize(string value)
        {
            if(string.IsNullOrEmpty(value))
            {
                return null;
            }

            // The second check is needed because trimming can leave an empty string. For example,
            // "   " becomes null and "  a " becomes "a".
            value = value.Trim();

            if(string.IsNullOrEmpty(value))
            {
                return null;
            }

            return value;
        }
    }
}
