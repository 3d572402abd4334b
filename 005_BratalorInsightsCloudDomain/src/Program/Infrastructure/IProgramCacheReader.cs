/*
 * Declares two cache-named HandleAsync overloads: by-id returns one ProgramModel, and get-all
 * returns a plain IEnumerable rather than a PagedResult. Both signatures match the last two
 * overloads of IProgramQueryHandler.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Program.Models;
using Bratalor.Insights.Cloud.Domain.Program.Queries;

namespace Bratalor.Insights.Cloud.Domain.Program.Infrastructure
{
    public interface IProgramCacheReader
    {
        Task<ProgramModel> HandleAsync(ProgramGetByIdWithCacheQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<ProgramModel>> HandleAsync(ProgramGetAllWithCacheQuery query, CancellationToken cancellationToken = default);
    }
}
