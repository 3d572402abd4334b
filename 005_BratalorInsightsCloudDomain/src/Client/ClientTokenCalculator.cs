using System;
using Bratalor.Insights.Cloud.Domain.Common;

namespace Bratalor.Insights.Cloud.Domain.Client
{
    /// <summary>
    /// The token that lets a client open its own links (scan invites, reports) without signing in.
    /// </summary>
    public static class ClientTokenCalculator
    {
        public static string Calculate(string accountId, string clientId, string salt)
        {
            if (accountId == null) throw new ArgumentNullException(nameof(accountId));
            if (clientId == null) throw new ArgumentNullException(nameof(clientId));
            return Md5Hasher.GetHash($"{accountId}.{clientId}.{salt}").ToLowerInvariant();
        }
    }
}
