/*
 * Translation states from New to Final; New is the zero default, so an unset state reads as New.
 */
namespace Bratalor.Lucid.Cloud.Domain.Common.Models;

public enum XliffFileTranslationStateEnum
{
    New,
    NeedsReview,
    Translated,
    Final
}
