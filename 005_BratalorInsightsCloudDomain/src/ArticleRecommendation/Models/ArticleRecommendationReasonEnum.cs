/*
 * Reason an article was recommended; ShoppingList is 0, the default.
 */
namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models
{
    public enum ArticleRecommendationReasonEnum
    {
        ShoppingList,
        QuestionnaireResult
    }
}
