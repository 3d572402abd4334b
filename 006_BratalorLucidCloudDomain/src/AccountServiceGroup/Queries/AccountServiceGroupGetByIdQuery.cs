/*
 * Selects one service group by account id and group id; the handler requires both to be non-empty.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Queries
{
    public class AccountServiceGroupGetByIdQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("AccountServiceGroups")]
        public string Id { get; set; }
    }
}
