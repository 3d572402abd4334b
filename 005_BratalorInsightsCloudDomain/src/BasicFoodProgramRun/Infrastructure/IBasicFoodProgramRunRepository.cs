using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Aggregate;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Infrastructure
{
    /// <summary>
    /// Loads and saves BasicFoodProgramRun aggregates.
    /// </summary>
    public interface IBasicFoodProgramRunRepository : IAggregateRepository<BasicFoodProgramRunIdentifier, BasicFoodProgramRunAggregate, BasicFoodProgramRunModel>
    {
    }
}
