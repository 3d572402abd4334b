/*
 * Declares the asynchronous client operations for ChargifyCompass2Product records. Each one is an
 * overload of HandleAsync, and the compiler picks it from the static type of the query or command
 * passed in. Reads return one model, a PagedResult page, or an unpaged sequence. Writes wrap a
 * request type in ChargifyCompass2ProductCommand, so the generic argument alone decides which
 * overload runs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Models;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Queries;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Compass.WebClient.Domain.Product.Models;

namespace Bratalor.Central.WebClient.Domain.ChargifyCompass2Product
{
    /// <summary>
    /// What ChargifyCompass2ProductWebClient answers over HTTP.
    /// </summary>
    public interface IChargifyCompass2ProductWebClient
    {
        /// <summary>
        /// If the token is left out, default(CancellationToken) is passed, and that token can never
        /// signal cancellation.
        /// </summary>
        Task<ChargifyCompass2ProductModel> HandleAsync(ChargifyCompass2ProductGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<ChargifyCompass2ProductModel>> HandleAsync(ChargifyCompass2ProductGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns an unpaged sequence of ProductResponse from the Compass product models rather
        /// than ChargifyCompass2ProductModel, so callers get every item in one result with no
        /// paging information.
        /// </summary>
        Task<IEnumerable<ProductResponse>> HandleAsync(ChargifyCompass2ProductGetAllCompass2Products query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The Add and Change commands below share one wrapper type, and only the request type
        /// argument tells them apart. Passing a command built with the wrong request type selects a
        /// different overload, not a different behaviour of this one.
        /// </summary>
        Task<ChargifyCompass2ProductModel> HandleAsync(ChargifyCompass2ProductCommand<ChargifyCompass2ProductAddRequest> command, CancellationToken cancellationToken = default);

        Task<ChargifyCompass2ProductModel> HandleAsync(ChargifyCompass2ProductCommand<ChargifyCompass2ProductChangeRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// This is the only member here whose result is a MetafieldModel instead of a
        /// ChargifyCompass2ProductModel.
        /// </summary>
        Task<MetafieldModel> HandleAsync(ChargifyCompass2ProductCommand<ChargifyCompass2ProductUpdateChargifyMetafieldRequest> command, CancellationToken cancellationToken = default);
    }
}
