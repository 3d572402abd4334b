/*
 * Declares the basic food program run queries as HandleAsync overloads chosen by query type. The
 * first two share signatures with IBasicFoodProgramRunReader. The others return the run's report
 * model and a ProgramRunHasReportModel for the has-report query.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Queries
{
    public interface IBasicFoodProgramRunQueryHandler
    {
        Task<BasicFoodProgramRunModel> HandleAsync(BasicFoodProgramRunGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ProgramRunBlobSummaryModel>> HandleAsync(BasicFoodProgramRunGetAllSummariesQuery query, CancellationToken cancellationToken = default);
        Task<BasicFoodProgramRunReportModel> HandleAsync(BasicFoodProgramRunGetReportQuery query, CancellationToken cancellationToken = default);
        Task<ProgramRunHasReportModel> HandleAsync(BasicFoodProgramRunGetHasReportQuery query, CancellationToken cancellationToken = default);
    }
}
