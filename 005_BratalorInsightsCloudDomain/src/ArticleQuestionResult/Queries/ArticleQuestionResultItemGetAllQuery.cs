/*
 * Holds paging settings and an ItemId for listing article question result items.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Queries
{
    public class ArticleQuestionResultItemGetAllQuery
    {
        public PageParametersModel PageParameters { get; set; }
        public string ItemId { get; set; }
    }
}
