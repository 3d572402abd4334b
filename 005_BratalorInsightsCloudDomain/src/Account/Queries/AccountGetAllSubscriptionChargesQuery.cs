/*
 * Request object pairing an Id with page parameters. The constructor sets Paged to true, and it
 * stays true unless a caller sets it false.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    [Identifier("Accounts")]
    public class AccountGetAllSubscriptionChargesQuery
    {
        public AccountGetAllSubscriptionChargesQuery()
        {
            this.Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }

        public string Id { get; set; }

        public bool Paged { get; set; }
    }
}
