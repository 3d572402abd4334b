/*
 * Read contract for Insights distributor records: fetch one by id, or fetch a page wrapped in
 * PagedResult. Its query types come from the Queries namespace, shared with the query handler.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Models;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Infrastructure;

public interface IChargifyInsightsDistributorReader
{
    Task<ChargifyInsightsDistributorModel> HandleAsync(ChargifyInsightsDistributorGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<ChargifyInsightsDistributorModel>> HandleAsync(ChargifyInsightsDistributorGetAllQuery query, CancellationToken cancellationToken = default);
}
