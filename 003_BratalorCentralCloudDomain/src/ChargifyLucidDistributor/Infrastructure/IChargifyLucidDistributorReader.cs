/*
 * Read contract for Lucid distributor records: fetch one by id, or fetch a page wrapped in
 * PagedResult. It uses query types from the Queries namespace, shared with the query handler.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Models;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Infrastructure;

public interface IChargifyLucidDistributorReader
{
    Task<ChargifyLucidDistributorModel> HandleAsync(ChargifyLucidDistributorGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<ChargifyLucidDistributorModel>> HandleAsync(ChargifyLucidDistributorGetAllQuery query, CancellationToken cancellationToken = default);
}
