/*
 * Read contract for services. It returns one service by id or a paged list of ServiceModel, and
 * the query type passed in picks the overload.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Service.Models;
using Bratalor.Lucid.Cloud.Domain.Service.Queries;
namespace Bratalor.Lucid.Cloud.Domain.Service.Infrastructure
{

    public interface IServiceReader
    {
        Task<ServiceModel> HandleAsync(ServiceGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ServiceModel>> HandleAsync(ServiceGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
