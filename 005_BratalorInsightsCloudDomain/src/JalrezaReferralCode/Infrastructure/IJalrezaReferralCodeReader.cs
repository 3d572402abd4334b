/*
 * Declares one asynchronous read, GetAllAsync, that yields a sequence of strings and accepts an
 * optional cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCode.Infrastructure
{
    public interface IJalrezaReferralCodeReader
    {
        Task<IEnumerable<string>> GetAllAsync(
            CancellationToken cancellationToken = default);
    }
}
