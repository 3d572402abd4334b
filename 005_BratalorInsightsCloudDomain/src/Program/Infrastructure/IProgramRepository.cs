using Bratalor.Insights.Cloud.Domain.Program.Aggregate;
using Bratalor.Insights.Cloud.Domain.Program.Commands;
using Bratalor.Insights.Cloud.Domain.Program.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Program.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.Program.Infrastructure
{
    /// <summary>
    /// Loads and saves Program aggregates; each change is kept with the request that made it.
    /// </summary>
    public interface IProgramRepository : IAggregateRepository<ProgramIdentifier, ProgramAggregate, ProgramModel, IProgramRequest>
    {
    }
}
