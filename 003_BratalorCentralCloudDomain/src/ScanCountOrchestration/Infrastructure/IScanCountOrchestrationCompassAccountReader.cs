/*
 * Pages through account ids as strings, resuming from the given continuation token.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Infrastructure
{
    public interface IScanCountOrchestrationCompassAccountReader
    {
        Task<PagedResult<string>> GetAllAccountIdsAsync(string continuationToken);
    }
}
