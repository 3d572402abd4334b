/*
 * Names a single article question result to fetch by its Id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Queries
{
    public class ArticleQuestionResultGetByIdQuery
    {
        [Identifier("ArticleQuestionResults")]
        public string Id { get; set; }
    }
}
