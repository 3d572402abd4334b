using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Aggregate;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Infrastructure
{
    /// <summary>
    /// Loads and saves MethylationProgramRun aggregates.
    /// </summary>
    public interface IMethylationProgramRunRepository : IAggregateRepository<MethylationProgramRunIdentifier, MethylationProgramRunAggregate, MethylationProgramRunModel>
    {
    }
}
