/*
 * Read contract for Pro products, where the query type selects the overload.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Models;
using Bratalor.Pro.WebClient.Domain.Product.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Central.Cloud.Domain.ChargifyProProduct.Queries
{
    public interface IChargifyProProductQueryHandler
    {
        /// <summary>
        /// This overload and the next have the same signatures as IChargifyProProductReader.
        /// </summary>
        Task<ChargifyProProductModel> HandleAsync(
            ChargifyProProductGetByIdQuery query,
            CancellationToken cancellationToken = default);

        Task<PagedResult<ChargifyProProductModel>> HandleAsync(
            ChargifyProProductGetAllQuery query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns ProductResponse items from the Pro web-client product models.
        /// </summary>
        Task<IEnumerable<ProductResponse>> HandleAsync(
            ChargifyProProductGetAllProProducts query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Here the cache lookup goes by handle, not by name as in the balance and Compass
        /// handlers, and returns the id as a string.
        /// </summary>
        Task<string> HandleAsync(
            ChargifyProProductGetIdByHandleFromCacheQuery query,
            CancellationToken cancellationToken = default);
    }
}
