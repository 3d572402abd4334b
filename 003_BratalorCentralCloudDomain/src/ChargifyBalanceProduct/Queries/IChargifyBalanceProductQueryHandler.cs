/*
 * Read contract for balance products, where the query type picks the overload.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Models;
using Bratalor.Pro.WebClient.Domain.Product.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Queries
{
    public interface IChargifyBalanceProductQueryHandler
    {
        /// <summary>
        /// This overload and the next have the same signatures as IChargifyBalanceProductReader.
        /// </summary>
        Task<ChargifyBalanceProductModel> HandleAsync(
            ChargifyBalanceProductGetByIdQuery query,
            CancellationToken cancellationToken = default);

        Task<PagedResult<ChargifyBalanceProductModel>> HandleAsync(
            ChargifyBalanceProductGetAllQuery query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns ProductResponse items from a web-client product model namespace instead of the
        /// local balance-product model.
        /// </summary>
        Task<IEnumerable<ProductResponse>> HandleAsync(
            ChargifyBalanceProductGetAllProProducts query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns only an id, as a string, looked up by name according to the query type.
        /// </summary>
        Task<string> HandleAsync(
            ChargifyBalanceProductGetIdByNameFromCacheQuery query,
            CancellationToken cancellationToken = default);
    }
}
