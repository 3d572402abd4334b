/*
 * Kinds of question result item; VirtualItem is 0, the default.
 */
namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Models
{
    public enum ArticleQuestionResultItemTypeEnum
    {
        VirtualItem,
        DistributorProduct
    }
}
