using Bratalor.Insights.Cloud.Domain.DosageInterval.Aggregate;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Commands;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.DosageInterval.Infrastructure
{
    /// <summary>
    /// Loads and saves DosageInterval aggregates; each change is kept with the request that made it.
    /// </summary>
    public interface IDosageIntervalRepository : IAggregateRepository<DosageIntervalIdentifier, DosageIntervalAggregate, DosageIntervalModel, IDosageIntervalRequest>
    {
    }
}
