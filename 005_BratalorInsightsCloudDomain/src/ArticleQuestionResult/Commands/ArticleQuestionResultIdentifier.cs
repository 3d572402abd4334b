/*
 * Identifier for article-question-result aggregates; the constructors set nothing, only Id, or Id
 * and ETag, and leave any value they skip at its default.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Commands
{
    public class ArticleQuestionResultIdentifier : AggregateIdentifier
    {
        public ArticleQuestionResultIdentifier()
        {

        }

        public ArticleQuestionResultIdentifier(string id)
        {
            this.Id = id;
        }

        public ArticleQuestionResultIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        /// <summary>
        /// Sealed, so subclasses cannot override Id again.
        /// </summary>
        [Identifier("ArticleQuestionResults")]
        public sealed override string Id { get; set; }

    }

}
