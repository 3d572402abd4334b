/*
 * Carries the account identifier for a single account summary lookup, tagged as an Accounts
 * identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Account.Queries
{
    public class AccountGetSummaryByIdQuery
    {
        [Identifier("Accounts")]
        public string Id { get; set; }
    }
}
