/*
 * Query-side contract for compass program runs. Besides the reader's lookups by id, paged lists
 * and paged summaries, it answers two report queries. One returns a CompassProgramRunReportModel;
 * the other returns a ProgramRunHasReportModel for whether a report exists.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Queries
{
    public interface ICompassProgramRunQueryHandler
    {
        Task<CompassProgramRunModel> HandleAsync(CompassProgramRunGetByIdQuery query,
            CancellationToken cancellationToken = default);

        Task<PagedResult<CompassProgramRunModel>> HandleAsync(CompassProgramRunGetAllQuery query,
            CancellationToken cancellationToken = default);

        Task<CompassProgramRunReportModel> HandleAsync(CompassProgramRunGetReportQuery query,
            CancellationToken cancellationToken = default);

        Task<ProgramRunHasReportModel> HandleAsync(CompassProgramRunGetHasReportQuery query,
            CancellationToken cancellationToken = default);
            
        /// <summary>
        /// Here the summaries overload defaults its token, whereas the reader's matching overload
        /// requires one.
        /// </summary>
        Task<PagedResult<ProgramRunBlobSummaryModel>> HandleAsync(CompassProgramRunGetAllSummariesQuery query,
            CancellationToken cancellationToken = default);
    }
}
