/*
 * Read contract for Compass5 product records: fetch one by id, or fetch a page wrapped in
 * PagedResult. It reuses the query types declared in the Queries namespace.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Models;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Infrastructure;

public interface IChargifyCompass5ProductReader
{
    Task<ChargifyCompass5ProductModel> HandleAsync(ChargifyCompass5ProductGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<ChargifyCompass5ProductModel>> HandleAsync(ChargifyCompass5ProductGetAllQuery query, CancellationToken cancellationToken = default);
}
