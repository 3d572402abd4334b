/*
 * Read contract for Compass2 product records: fetch one by id, or fetch a page wrapped in
 * PagedResult. Its query types are shared with the Queries namespace's handler.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Models;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Infrastructure;

public interface IChargifyCompass2ProductReader
{
    Task<ChargifyCompass2ProductModel> HandleAsync(ChargifyCompass2ProductGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<ChargifyCompass2ProductModel>> HandleAsync(ChargifyCompass2ProductGetAllQuery query, CancellationToken cancellationToken = default);
}
