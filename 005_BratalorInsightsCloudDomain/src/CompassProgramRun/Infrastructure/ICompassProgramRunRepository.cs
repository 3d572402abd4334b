using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Aggregate;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Infrastructure
{
    /// <summary>
    /// Loads and saves CompassProgramRun aggregates.
    /// </summary>
    public interface ICompassProgramRunRepository : IAggregateRepository<CompassProgramRunIdentifier, CompassProgramRunAggregate, CompassProgramRunModel>
    {
    }
}
