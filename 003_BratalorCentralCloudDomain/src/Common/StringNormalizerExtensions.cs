using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Validators;

namespace Bratalor.Central.Cloud.Domain.Common
{
    /// <summary>
    /// StringNormalizer as an extension on string.
    /// </summary>
    public static class StringNormalizerExtensions
    {
        public static string Normalize(this string value, StringNormalizerLevelEnum level) => StringNormalizer.Normalize(value, level);
    }
}
