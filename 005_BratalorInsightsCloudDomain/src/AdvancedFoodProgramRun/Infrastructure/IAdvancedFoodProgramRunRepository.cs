using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Aggregate;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Infrastructure
{
    /// <summary>
    /// Loads and saves AdvancedFoodProgramRun aggregates.
    /// </summary>
    public interface IAdvancedFoodProgramRunRepository : IAggregateRepository<AdvancedFoodProgramRunIdentifier, AdvancedFoodProgramRunAggregate, AdvancedFoodProgramRunModel>
    {
    }
}
