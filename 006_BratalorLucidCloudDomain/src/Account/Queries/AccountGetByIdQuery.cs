/*
 * Carries the account identifier for a single-account lookup, tagged with the Accounts identifier
 * attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Account.Queries
{
    public class AccountGetByIdQuery
    {
        [Identifier("Accounts")]
        public string Id { get; set; }
    }
}
