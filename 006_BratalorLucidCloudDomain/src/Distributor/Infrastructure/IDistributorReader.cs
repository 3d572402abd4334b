/*
 * Read contract for distributors that takes the query handler's query objects. A by-id lookup
 * yields one model and get-all yields one PagedResult page.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Distributor.Models;
using Bratalor.Lucid.Cloud.Domain.Distributor.Queries;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Infrastructure;

public interface IDistributorReader
{
    Task<DistributorModel> HandleAsync(
        DistributorGetByIdQuery query,
        CancellationToken cancellationToken = default);

    Task<PagedResult<DistributorModel>> HandleAsync(
        DistributorGetAllQuery query,
        CancellationToken cancellationToken = default);
}
