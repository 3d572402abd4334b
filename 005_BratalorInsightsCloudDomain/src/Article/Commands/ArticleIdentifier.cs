/*
 * Identifies one article by Id and, for updates, by the ETag from the base class. Create commands
 * may start without an Id, since the handler fills it in.
 */
namespace Bratalor.Insights.Cloud.Domain.Article.Commands
{
    using ZettaVision.CloudCore.Domain;

    public class ArticleIdentifier : AggregateIdentifier
    {
        public ArticleIdentifier()
        {
        }

        public ArticleIdentifier(string id)
        {
            this.Id = id;
        }

        public ArticleIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        [Identifier("Articles")]
        public override sealed string Id { get; set; }
    }
}
