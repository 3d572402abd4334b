/*
 * Read contract for balance-product records: fetch one by id, or fetch a page wrapped in
 * PagedResult. Its query types come from the Queries namespace, which the query handler also uses.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Models;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Infrastructure;

public interface IChargifyBalanceProductReader
{
    Task<ChargifyBalanceProductModel> HandleAsync(ChargifyBalanceProductGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<ChargifyBalanceProductModel>> HandleAsync(ChargifyBalanceProductGetAllQuery query, CancellationToken cancellationToken = default);
}
