/*
 * Query contract for system category options. The get-all query returns an unpaged IEnumerable,
 * and the by-id query returns one SystemCategoryOptionModel.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.SystemCategoryOption.Models;
namespace Bratalor.Lucid.Cloud.Domain.SystemCategoryOption.Queries
{

    public interface ISystemCategoryOptionQueryHandler
    {
        Task<IEnumerable<SystemCategoryOptionModel>> HandleAsync(SystemCategoryOptionGetAllQuery query, CancellationToken cancellationToken = default);
        Task<SystemCategoryOptionModel> HandleAsync(SystemCategoryOptionGetByIdQuery query, CancellationToken cancellationToken = default);
    }
}
