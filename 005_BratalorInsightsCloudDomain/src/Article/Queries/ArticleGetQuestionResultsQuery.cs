/*
 * Holds one article id, marked with Identifier("Articles"), for a question results lookup.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Article.Queries
{
    public class ArticleGetQuestionResultsQuery
    {
        [Identifier("Articles")]
        public string Id { get; set; }

        public ArticleGetQuestionResultsQuery()
        {
        }
    }
}
