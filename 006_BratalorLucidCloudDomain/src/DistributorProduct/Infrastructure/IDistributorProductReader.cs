/*
 * Read contract for distributor products that takes the query handler's query objects. A by-id
 * lookup yields one model and a get-all query yields one PagedResult page.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Queries;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Infrastructure;

public interface IDistributorProductReader
{
    Task<DistributorProductModel> HandleAsync(
        DistributorProductGetByIdQuery query,
        CancellationToken cancellationToken = default);

    Task<PagedResult<DistributorProductModel>> HandleAsync(
        DistributorProductGetAllQuery query,
        CancellationToken cancellationToken = default);
}
