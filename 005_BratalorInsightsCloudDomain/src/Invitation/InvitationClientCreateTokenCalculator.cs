using System;
using Bratalor.Insights.Cloud.Domain.Common;

namespace Bratalor.Insights.Cloud.Domain.Invitation
{
    /// <summary>
    /// The token in an account's schedule link, with which new clients ask for an appointment.
    /// </summary>
    public static class InvitationClientCreateTokenCalculator
    {
        public static string Calculate(string accountId, string salt)
        {
            if (accountId == null) throw new ArgumentNullException(nameof(accountId));
            return Md5Hasher.GetHash($"{accountId}.{salt}").ToLowerInvariant();
        }
    }
}
