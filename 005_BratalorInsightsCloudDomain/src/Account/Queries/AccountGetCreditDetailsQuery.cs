/*
 * Request object carrying a single Id string, with no validation attributes.
 */
namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountGetCreditDetailsQuery
    {
        public string Id { get; set; }
    }
}
