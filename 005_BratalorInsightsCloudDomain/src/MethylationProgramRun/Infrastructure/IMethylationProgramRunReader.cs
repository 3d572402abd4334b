/*
 * Declares two HandleAsync overloads selected by query type: get-by-id yields one
 * MethylationProgramRunModel, and get-all-summaries yields a PagedResult of
 * ProgramRunBlobSummaryModel. Both signatures match the first two overloads of
 * IMethylationProgramRunQueryHandler.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Infrastructure
{
    public interface IMethylationProgramRunReader
    {
        Task<MethylationProgramRunModel> HandleAsync(MethylationProgramRunGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ProgramRunBlobSummaryModel>> HandleAsync(MethylationProgramRunGetAllSummariesQuery query, CancellationToken cancellationToken = default);
    }
}
