/*
 * Declares read-side access for basic food program runs. It offers one run by id and paged
 * ProgramRunBlobSummaryModel summaries. Both signatures recur in IBasicFoodProgramRunQueryHandler.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Infrastructure
{
    public interface IBasicFoodProgramRunReader
    {
        Task<BasicFoodProgramRunModel> HandleAsync(BasicFoodProgramRunGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ProgramRunBlobSummaryModel>> HandleAsync(BasicFoodProgramRunGetAllSummariesQuery query, CancellationToken cancellationToken = default);
    }
}
