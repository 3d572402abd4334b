using System;
using Bratalor.Insights.Cloud.Domain.Common;

namespace Bratalor.Insights.Cloud.Domain.Invitation
{
    /// <summary>
    /// The token in an invitation link, tied to one invitation of one account.
    /// </summary>
    public static class InvitationTokenCalculator
    {
        public static string Calculate(string accountId, string invitationId, string salt)
        {
            if (accountId == null) throw new ArgumentNullException(nameof(accountId));
            if (invitationId == null) throw new ArgumentNullException(nameof(invitationId));
            return Md5Hasher.GetHash($"{accountId}.{invitationId}.{salt}").ToLowerInvariant();
        }
    }
}
