/*
 * Read contract for Compass2 products, where the query type selects the overload.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Models;
using Bratalor.Compass.WebClient.Domain.Product.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Queries
{
    public interface IChargifyCompass2ProductQueryHandler
    {
        /// <summary>
        /// This overload and the next match IChargifyCompass2ProductReader signature for signature.
        /// </summary>
        Task<ChargifyCompass2ProductModel> HandleAsync(
            ChargifyCompass2ProductGetByIdQuery query,
            CancellationToken cancellationToken = default);

        Task<PagedResult<ChargifyCompass2ProductModel>> HandleAsync(
            ChargifyCompass2ProductGetAllQuery query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// ProductResponse here comes from the Compass web-client product models, not the Pro ones
        /// that the balance handler uses.
        /// </summary>
        Task<IEnumerable<ProductResponse>> HandleAsync(
            ChargifyCompass2ProductGetAllCompass2Products query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns just an id string, looked up by name according to the query type.
        /// </summary>
        Task<string> HandleAsync(
            ChargifyCompass2ProductGetIdByNameFromCacheQuery query,
            CancellationToken cancellationToken = default);
    }
}
