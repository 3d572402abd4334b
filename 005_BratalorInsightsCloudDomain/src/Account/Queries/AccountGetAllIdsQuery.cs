/*
 * Wraps an AccountGetAllQuery as its only property.
 */
namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountGetAllIdsQuery
    {
        public AccountGetAllQuery Query { get; set; }
    }
}
