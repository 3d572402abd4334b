using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Infrastructure
{
    /// <summary>
    /// Same shape as the reader in JalrezaReferralCode, but kept in this namespace for the sync.
    /// </summary>
    public interface IJalrezaReferralCodeReader
    {
        Task<IEnumerable<string>> GetAllAsync(
            CancellationToken cancellationToken = default);
    }
}
