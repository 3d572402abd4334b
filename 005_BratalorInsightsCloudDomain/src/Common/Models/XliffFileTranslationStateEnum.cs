/*
 * Translation states of an XLIFF entry, declared in the order New, NeedsReview, Translated, Final.
 */
#nullable enable
namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public enum XliffFileTranslationStateEnum
    {
        New,
        NeedsReview,
        Translated,
        Final
    }
}
