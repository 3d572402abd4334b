/*
 * Identifies one article tag count orchestration by id and, optionally, by ETag.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Commands
{
    public class ArticleTagCountOrchestrationIdentifier : AggregateIdentifier
    {
        public ArticleTagCountOrchestrationIdentifier() : base()
        {
        }

        public ArticleTagCountOrchestrationIdentifier(string id) : base()
        {
            this.Id = id;
        }

        public ArticleTagCountOrchestrationIdentifier(string id, string eTag) : base()
        {
            this.Id = id;
            this.ETag = eTag;
        }

        /// <summary>
        /// Sealed override, so derived types cannot replace this Id or its identifier attribute.
        /// </summary>
        [IdentifierAttribute("ArticleTagCountOrchestrations")]
        public override sealed string Id { get; set; }
    }
}
