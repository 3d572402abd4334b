using Bratalor.SessionCounter.Domain.ScanCountRun.Aggregate;
using Bratalor.SessionCounter.Domain.ScanCountRun.Commands;
using Bratalor.SessionCounter.Domain.ScanCountRun.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Infrastructure;

/// <summary>
/// Stores scan count runs.
/// </summary>
public interface IScanCountRunRepository : IAggregateRepository<ScanCountRunIdentifier, ScanCountRunAggregate, ScanCountRunModel>
{
    /// <summary>
    /// The change saved as of runDate (now when null); the runner passes runDate: null.
    /// </summary>
    new Task<ScanCountRunModel> UpdateAsync(AggregateWithMetadata<ScanCountRunAggregate> aggregateWithMetadata, string userId = null,
        DateTime? runDate = null, CancellationToken cancellationToken = default);
}
