/*
 * Normalization levels, implicitly numbered 0 to 3 in declaration order.
 */
namespace Bratalor.Central.Cloud.Domain.Common.Models;

public enum StringNormalizerLevelEnum
{
    Full, TrimAndEmptyString, EmptyString, TrimAndEmptyStringAndRemoveDiacritics
}
