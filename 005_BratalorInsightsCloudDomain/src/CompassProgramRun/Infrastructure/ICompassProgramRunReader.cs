/*
 * Storage-side read contract for compass program runs, selected by query type. It returns one run
 * by id, a page of full run models, or a page of ProgramRunBlobSummaryModel summaries.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using ZettaVision.CloudCore.Domain;

#nullable enable
namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Infrastructure
{
    public interface ICompassProgramRunReader
    {
        Task<CompassProgramRunModel> HandleAsync(CompassProgramRunGetByIdQuery query,
            CancellationToken cancellationToken = default);

        Task<PagedResult<CompassProgramRunModel>> HandleAsync(CompassProgramRunGetAllQuery query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Unlike the other two overloads, this one gives the token no default, so every caller
        /// must pass one.
        /// </summary>
        Task<PagedResult<ProgramRunBlobSummaryModel>> HandleAsync(CompassProgramRunGetAllSummariesQuery query,
            CancellationToken cancellationToken);
    }
}
