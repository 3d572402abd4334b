/*
 * Request object with an Id and page parameters. The class carries the Identifier value Events,
 * its Id carries Accounts, and OrderReversed starts false.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    [Identifier("Events")]
    public class AccountGetAllEventsQuery
    {
        public AccountGetAllEventsQuery()
        {
            this.OrderReversed = false;
        }

        [Identifier("Accounts")]
        public string Id { get; set; }

        public PageParametersModel PageParameters { get; set; }

        public bool OrderReversed { get; set; }
    }
}
