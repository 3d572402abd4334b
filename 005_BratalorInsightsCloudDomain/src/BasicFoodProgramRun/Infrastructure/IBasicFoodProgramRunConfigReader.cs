/*
 * Declares a single asynchronous read, ReadFromCacheAsync, that yields the basic food program run
 * configuration model.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Infrastructure
{
    public interface IBasicFoodProgramRunConfigReader
    {
        Task<BasicFoodProgramRunConfigModel> ReadFromCacheAsync(CancellationToken cancellationToken = default);
    }
}
