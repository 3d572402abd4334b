/*
 * Carries the account identifier for requesting a remote sign-up authorization token, tagged as an
 * Accounts identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Account.Queries
{
    public class AccountGetRemoteSignUpAuthorizationTokenQuery
    {
        [Identifier("Accounts")]
        public string Id { get; set; }
    }
}
