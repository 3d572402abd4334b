/*
 * Reads stored distributor products: a single model for an id query, or a PagedResult page for a
 * get-all query. The query types are reached through the Queries namespace qualifier, because that
 * namespace is not imported here.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Infrastructure
{
    public interface IDistributorProductReader
    {
        Task<DistributorProductModel> HandleAsync(Queries.DistributorProductGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<DistributorProductModel>> HandleAsync(Queries.DistributorProductGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
