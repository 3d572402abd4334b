/*
 * Declares how the advanced food program run configuration is read. The only method reads it from
 * a cache.
 */
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Infrastructure; 

public interface IAdvancedFoodProgramRunConfigReader {
    Task<AdvancedFoodProgramRunConfigModel> ReadFromCacheAsync(CancellationToken cancellationToken = default);
}
