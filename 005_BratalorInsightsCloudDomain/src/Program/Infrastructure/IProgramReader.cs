/*
 * Declares two HandleAsync overloads chosen by query type: one returns a ProgramModel by id, the
 * other a PagedResult of them. Their signatures match the first two overloads of
 * IProgramQueryHandler.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Program.Models;
using Bratalor.Insights.Cloud.Domain.Program.Queries;

namespace Bratalor.Insights.Cloud.Domain.Program.Infrastructure
{
    public interface IProgramReader
    {
        Task<ProgramModel> HandleAsync(ProgramGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ProgramModel>> HandleAsync(ProgramGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
