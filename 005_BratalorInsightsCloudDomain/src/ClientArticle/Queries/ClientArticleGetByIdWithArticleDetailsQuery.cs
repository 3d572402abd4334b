/*
 * Identifies one client article within an account by AccountId and Id, with the same fields as the
 * plain by-id query.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Queries
{
    public class ClientArticleGetByIdWithArticleDetailsQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("ClientArticles")]
        public string Id { get; set; }
    }
}
