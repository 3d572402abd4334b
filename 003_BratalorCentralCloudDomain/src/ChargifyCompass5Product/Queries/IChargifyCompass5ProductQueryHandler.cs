/*
 * Read contract for Compass5 products, where the query type selects the overload.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Pro.WebClient.Domain.Product.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Queries
{
    public interface IChargifyCompass5ProductQueryHandler
    {
        /// <summary>
        /// This overload and the next have the same signatures as IChargifyCompass5ProductReader.
        /// </summary>
        Task<ChargifyCompass5ProductModel> HandleAsync(
            ChargifyCompass5ProductGetByIdQuery query,
            CancellationToken cancellationToken = default);

        Task<PagedResult<ChargifyCompass5ProductModel>> HandleAsync(
            ChargifyCompass5ProductGetAllQuery query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Uses the Pro web-client ProductResponse and a query named for Pro products, the same
        /// result type the balance and Pro product handlers return.
        /// </summary>
        Task<IEnumerable<ProductResponse>> HandleAsync(
            ChargifyCompass5ProductGetAllProProducts query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns only an id string, looked up by name according to the query type.
        /// </summary>
        Task<string> HandleAsync(
            ChargifyCompass5ProductGetIdByNameFromCacheQuery query,
            CancellationToken cancellationToken = default);
    }
}
