/*
 * Request object carrying a single Id string, with no validation attributes.
 */
namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountGetCreditCardSummaryQuery
    {
        public string Id { get; set; }
    }
}
