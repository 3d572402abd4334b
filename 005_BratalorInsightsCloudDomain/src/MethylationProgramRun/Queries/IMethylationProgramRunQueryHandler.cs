/*
 * Declares the query side for methylation program runs as five HandleAsync overloads, each chosen
 * by the type of the query object passed. The first two share their signatures with
 * IMethylationProgramRunReader. The other three return a report model, a has-report model and a
 * building-blocks model. All of them accept an optional cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Queries
{
    public interface IMethylationProgramRunQueryHandler
    {
        Task<MethylationProgramRunModel> HandleAsync(MethylationProgramRunGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ProgramRunBlobSummaryModel>> HandleAsync(MethylationProgramRunGetAllSummariesQuery query, CancellationToken cancellationToken = default);
        Task<MethylationProgramRunReportModel> HandleAsync(MethylationProgramRunGetReportQuery query, CancellationToken cancellationToken = default);
        Task<ProgramRunHasReportModel> HandleAsync(MethylationProgramRunGetHasReportQuery query, CancellationToken cancellationToken = default);
        Task<MethylationProgramRunBuildingBlocksModel> HandleAsync(MethylationProgramRunGetBuildingBlocksQuery query, CancellationToken cancellationToken = default);
    }
}
