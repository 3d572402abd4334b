/*
 * Request object holding a user id and page parameters, tagged with the Identifier value Accounts.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    [Identifier("Accounts")]
    public class AccountGetAllAccountLoginQuery
    {
        public PageParametersModel PageParameters { get; set; }

        public string UserId { get; set; }
    }
}
