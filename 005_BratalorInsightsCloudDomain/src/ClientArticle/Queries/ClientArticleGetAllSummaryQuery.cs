/*
 * Selects the summaries for one client; the handler requires both AccountId and ClientId.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Queries
{
    public class ClientArticleGetAllSummaryQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        public string ClientId { get; set; }
    }
}
