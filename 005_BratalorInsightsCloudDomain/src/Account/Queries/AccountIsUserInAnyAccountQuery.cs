/*
 * Request object carrying a single UserId, with no validation attributes.
 */
namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountIsUserInAnyAccountQuery
    {
        public string UserId { get; set; }
    }
}
