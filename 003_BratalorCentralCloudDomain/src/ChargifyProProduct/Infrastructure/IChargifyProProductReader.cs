/*
 * Read contract for Pro product records: fetch one by id, or fetch a page wrapped in PagedResult.
 * Its query types come from the Queries namespace.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Models;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyProProduct.Infrastructure;

public interface IChargifyProProductReader
{
    Task<ChargifyProProductModel> HandleAsync(ChargifyProProductGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<ChargifyProProductModel>> HandleAsync(ChargifyProProductGetAllQuery query, CancellationToken cancellationToken = default);
}
