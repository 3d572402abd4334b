/*
 * Finds a group by name within one account; both values must be non-empty.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Queries
{
    public class AccountServiceGroupGetByNameQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        public string Name { get; set; }
    }
}
