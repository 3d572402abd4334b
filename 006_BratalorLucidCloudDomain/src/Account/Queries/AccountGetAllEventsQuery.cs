/*
 * Carries the parameters for listing one account's events: the account identifier, optional paging
 * settings and a flag that reverses the result order.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Account.Queries
{
    [Identifier("Events")]
    public class AccountGetAllEventsQuery
    {
        public AccountGetAllEventsQuery()
        {
            // Reversal is off unless a caller sets it, so a new query keeps the normal order.
            OrderReversed = false;
        }

        [Identifier("Accounts")]
        public string Id { get; set; }

        public PageParametersModel PageParameters { get; set; }

        public bool OrderReversed { get; set; }
    }
}
