/*
 * Reads the subscription ids recorded as already processed for one orchestration, given its id, as
 * an unpaged sequence of strings.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Infrastructure
{
    public interface ISubscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsReader
    {
        Task<IEnumerable<string>> GetAllAsync(string orchestrationId, CancellationToken cancellationToken = default);
    }
}
