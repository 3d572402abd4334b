/*
 * Declares an asynchronous insert of a raw byte array that returns no value and takes an optional
 * cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Infrastructure
{
    public interface IJalrezaReferralCodeFileRepository
    {
        Task InsertAsync(byte[] bytes, CancellationToken cancellationToken = default);
    }
}
