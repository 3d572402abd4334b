using System.Globalization;
using System.Linq;
using System.Text;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Common
{
    /// <summary>
    /// Normalizes strings for storage or comparison, as far as the level asks; also an extension on string.
    /// </summary>
    public static class StringNormalizer
    {
        /// <summary>
        /// Full: trimmed, lower case, without diacritics, empty as null (for comparing names).
        /// TrimAndEmptyString: trimmed, empty as null. EmptyString: empty as null.
        /// TrimAndEmptyStringAndRemoveDiacritics: as TrimAndEmptyString, without diacritics.
        /// </summary>
        public static string Normalize(this string value, StringNormalizerLevelEnum level = StringNormalizerLevelEnum.TrimAndEmptyString)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            if (level == StringNormalizerLevelEnum.EmptyString)
            {
                return value;
            }

            value = value.Trim();
            if (level == StringNormalizerLevelEnum.Full || level == StringNormalizerLevelEnum.TrimAndEmptyStringAndRemoveDiacritics)
            {
                value = RemoveDiacritics(value);
            }

            if (level == StringNormalizerLevelEnum.Full)
            {
                value = value.ToLowerInvariant();
            }

            return value.Length == 0 ? null : value;
        }

        private static string RemoveDiacritics(string value)
        {
            var decomposed = value.Normalize(NormalizationForm.FormD);
            var kept = decomposed.Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray();
            return new string(kept).Normalize(NormalizationForm.FormC);
        }
    }
}
