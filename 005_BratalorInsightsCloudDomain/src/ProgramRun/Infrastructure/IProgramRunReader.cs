/*
 * Declares three HandleAsync overloads selected by query type: a ProgramRunModel by id, a
 * PagedResult for get-all, and a CountResultModel for the count query. IProgramRunQueryHandler's
 * count overload returns a bare long instead, so a count has a different shape on each interface.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Queries;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Infrastructure
{
    public interface IProgramRunReader
    {
        Task<ProgramRunModel> HandleAsync(ProgramRunGetByIdQuery query, 
            CancellationToken cancellationToken = default);

        Task<PagedResult<ProgramRunModel>> HandleAsync(ProgramRunGetAllQuery query, 
            CancellationToken cancellationToken = default);

        Task<CountResultModel> HandleAsync(ProgramRunGetCountQuery query,
            CancellationToken cancellationToken = default);
    }
}
