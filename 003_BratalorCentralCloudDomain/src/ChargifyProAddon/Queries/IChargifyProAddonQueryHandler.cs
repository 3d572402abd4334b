/*
 * Read contract for add-ons, where the query type selects the overload.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Models;
using Bratalor.Pro.WebClient.Domain.ProductAddon.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Central.Cloud.Domain.ChargifyProAddon.Queries
{
    public interface IChargifyProAddonQueryHandler
    {
        /// <summary>
        /// This overload and the next have the same signatures as IChargifyProAddonReader.
        /// </summary>
        Task<ChargifyProAddonModel> HandleAsync(
            ChargifyProAddonGetByIdQuery query,
            CancellationToken cancellationToken = default);

        Task<PagedResult<ChargifyProAddonModel>> HandleAsync(
            ChargifyProAddonGetAllQuery query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns ProductAddonResponse items. Unlike the product handlers, this interface has no
        /// cache-backed id lookup.
        /// </summary>
        Task<IEnumerable<ProductAddonResponse>> HandleAsync(
            ChargifyProAddonGetAllProProductAddons query,
            CancellationToken cancellationToken = default);
    }
}
