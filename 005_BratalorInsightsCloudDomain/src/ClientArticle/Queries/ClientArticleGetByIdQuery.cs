/*
 * Looks up one client article by id within an account; the handler requires both values.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Queries
{
    public class ClientArticleGetByIdQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("ClientArticles")]
        public string Id { get; set; }
    }
}
