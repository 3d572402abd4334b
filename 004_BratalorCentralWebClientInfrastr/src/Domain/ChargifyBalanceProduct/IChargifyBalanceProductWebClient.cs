/*
 * Declares what the Chargify balance product web client can answer, one HandleAsync overload per
 * query or command type. Most calls return ChargifyBalanceProductModel or a PagedResult of it. Two
 * calls return types from other domains: the Pro product list and the metafield update. Every
 * overload defaults its cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Models;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Queries;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Pro.WebClient.Domain.Product.Models;

namespace Bratalor.Central.WebClient.Domain.ChargifyBalanceProduct
{
    /// <summary>
    /// What ChargifyBalanceProductWebClient answers over HTTP.
    /// </summary>
    public interface IChargifyBalanceProductWebClient
    {
        Task<ChargifyBalanceProductModel> HandleAsync(ChargifyBalanceProductGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<ChargifyBalanceProductModel>> HandleAsync(ChargifyBalanceProductGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns a plain IEnumerable of ProductResponse from the Pro web client domain, not a
        /// PagedResult, so there is no continuation token to follow.
        /// </summary>
        Task<IEnumerable<ProductResponse>> HandleAsync(ChargifyBalanceProductGetAllProProducts query, CancellationToken cancellationToken = default);

        Task<ChargifyBalanceProductModel> HandleAsync(ChargifyBalanceProductCommand<ChargifyBalanceProductAddRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Differs from the add overload only in the request type inside the command.
        /// </summary>
        Task<ChargifyBalanceProductModel> HandleAsync(ChargifyBalanceProductCommand<ChargifyBalanceProductChangeRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// This command returns a MetafieldModel from the Chargify domain rather than the balance
        /// product model.
        /// </summary>
        Task<MetafieldModel> HandleAsync(ChargifyBalanceProductCommand<ChargifyBalanceProductUpdateChargifyMetafieldRequest> command, CancellationToken cancellationToken = default);
    }
}
