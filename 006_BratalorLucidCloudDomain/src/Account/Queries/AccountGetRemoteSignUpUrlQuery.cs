/*
 * Carries the account identifier for requesting a remote sign-up URL, tagged as an Accounts
 * identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Account.Queries
{
    public class AccountGetRemoteSignUpUrlQuery
    {
        [Identifier("Accounts")]
        public string Id { get; set; }
    }
}
