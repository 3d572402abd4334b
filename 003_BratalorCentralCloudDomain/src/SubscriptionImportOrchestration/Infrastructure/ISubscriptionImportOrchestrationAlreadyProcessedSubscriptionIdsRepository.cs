/*
 * Upserts a sequence of already-processed subscription ids for one orchestration in one call,
 * keyed by the same orchestration id the matching reader takes.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Infrastructure
{
    public interface ISubscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsRepository
    {
        Task UpsertAsync(string orchestrationId, IEnumerable<string> alreadyProcessedSubscriptionIds, CancellationToken cancellationToken = default);
    }
}
