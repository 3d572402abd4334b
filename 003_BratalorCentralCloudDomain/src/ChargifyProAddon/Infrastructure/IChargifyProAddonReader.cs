/*
 * Read contract for add-on records: fetch one by id, or fetch a page wrapped in PagedResult. It
 * reuses the query types from the Queries namespace.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Models;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyProAddon.Infrastructure;

public interface IChargifyProAddonReader
{
    Task<ChargifyProAddonModel> HandleAsync(ChargifyProAddonGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<ChargifyProAddonModel>> HandleAsync(ChargifyProAddonGetAllQuery query, CancellationToken cancellationToken = default);
}
