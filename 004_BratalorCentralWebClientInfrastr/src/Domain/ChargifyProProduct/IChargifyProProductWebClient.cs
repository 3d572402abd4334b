/*
 * Declares the asynchronous client operations for ChargifyProProduct records as HandleAsync
 * overloads chosen by argument type. It offers a lookup, a paged list, an unpaged list of Pro
 * products, and add and change commands on ChargifyProProductCommand. There is no metafield
 * command.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Models;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Queries;
using Bratalor.Pro.WebClient.Domain.Product.Models;

namespace Bratalor.Central.WebClient.Domain.ChargifyProProduct
{
    /// <summary>
    /// What ChargifyProProductWebClient answers over HTTP.
    /// </summary>
    public interface IChargifyProProductWebClient
    {
        Task<ChargifyProProductModel> HandleAsync(ChargifyProProductGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<ChargifyProProductModel>> HandleAsync(ChargifyProProductGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// ProductResponse comes from the same Pro product models namespace as in the
        /// ChargifyCompass5Product client, so both clients return the same type for their product
        /// lists.
        /// </summary>
        Task<IEnumerable<ProductResponse>> HandleAsync(ChargifyProProductGetAllProProducts query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The request type argument alone separates Add from Change, and each returns the
        /// ChargifyProProductModel.
        /// </summary>
        Task<ChargifyProProductModel> HandleAsync(ChargifyProProductCommand<ChargifyProProductAddRequest> command, CancellationToken cancellationToken = default);

        Task<ChargifyProProductModel> HandleAsync(ChargifyProProductCommand<ChargifyProProductChangeRequest> command, CancellationToken cancellationToken = default);
    }
}
