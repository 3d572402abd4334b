/*
 * Declares an asynchronous call that takes a JalrezaPakCidRequest and returns a string. The
 * cancellation token is optional.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;

namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCode.Infrastructure
{
    public interface IJalrezaPakCidRepository
    {
        Task<string> CreateJalrezaPakCidAsync(JalrezaPakCidRequest jalrezaPakCidRequest, 
            CancellationToken cancellationToken = default);
    }
}
