/*
 * Uses the same keys as the plain lookup, but the handler also attaches summaries of the group's
 * services.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Queries
{
    public class AccountServiceGroupGetByIdWithDetailsQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("AccountServiceGroups")]
        public string Id { get; set; }
    }
}
