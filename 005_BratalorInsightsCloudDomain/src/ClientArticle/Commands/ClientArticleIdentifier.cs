/*
 * Keys a client article by account id and its own id, with an optional ETag; its Identifier
 * attributes use the same names as the aggregate's.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Commands
{
    public class ClientArticleIdentifier : AggregateIdentifier
    {
        public ClientArticleIdentifier()
        {
        }

        public ClientArticleIdentifier(string accountId, string id)
        {
            AccountId = accountId;
            Id = id;
        }

        public ClientArticleIdentifier(string accountId, string id, string eTag)
        {
            AccountId = accountId;
            Id = id;
            // ETag is set only by this overload.
            ETag = eTag;
        }

        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("ClientArticles")]
        public sealed override string Id { get; set; }
    }
}
