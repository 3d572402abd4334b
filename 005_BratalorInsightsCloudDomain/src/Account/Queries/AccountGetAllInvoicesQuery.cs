/*
 * Request object pairing an Id with page parameters, tagged with the Identifier value Accounts.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    [Identifier("Accounts")]
    public class AccountGetAllInvoicesQuery
    {
        public PageParametersModel PageParameters { get; set; }

        public string Id { get; set; }
    }
}
