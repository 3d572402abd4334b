using Bratalor.Insights.Cloud.Domain.DosageType.Aggregate;
using Bratalor.Insights.Cloud.Domain.DosageType.Commands;
using Bratalor.Insights.Cloud.Domain.DosageType.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DosageType.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.DosageType.Infrastructure
{
    /// <summary>
    /// Loads and saves DosageType aggregates; each change is kept with the request that made it.
    /// </summary>
    public interface IDosageTypeRepository : IAggregateRepository<DosageTypeIdentifier, DosageTypeAggregate, DosageTypeModel, IDosageTypeRequest>
    {
    }
}
