/*
 * Carries the account identifier for a single-account lookup with details, tagged as an Accounts
 * identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Account.Queries
{
    public class AccountGetByIdWithDetailsQuery
    {
        [Identifier("Accounts")]
        public string Id { get; set; }
    }
}
