using Bratalor.Insights.Cloud.Domain.ProgramRun.Aggregate;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Infrastructure
{
    /// <summary>
    /// Loads and saves ProgramRun aggregates.
    /// </summary>
    public interface IProgramRunRepository : IAggregateRepository<ProgramRunIdentifier, ProgramRunAggregate, ProgramRunModel>
    {
    }
}
