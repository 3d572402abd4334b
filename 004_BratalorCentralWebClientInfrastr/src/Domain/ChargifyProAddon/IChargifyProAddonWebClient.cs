/*
 * Declares the asynchronous client operations for ChargifyProAddon records as HandleAsync
 * overloads selected by the query or command type. It offers a lookup, a paged list, an unpaged
 * list of Pro product addons, and add and change commands wrapped in ChargifyProAddonCommand.
 * Unlike the product and distributor clients, it has no metafield command.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Models;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Queries;
using Bratalor.Pro.WebClient.Domain.ProductAddon.Models;

namespace Bratalor.Central.WebClient.Domain.ChargifyProAddon
{
    /// <summary>
    /// What ChargifyProAddonWebClient answers over HTTP.
    /// </summary>
    public interface IChargifyProAddonWebClient
    {
        Task<ChargifyProAddonModel> HandleAsync(ChargifyProAddonGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<ChargifyProAddonModel>> HandleAsync(ChargifyProAddonGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns every ProductAddonResponse as one unpaged sequence, typed from the Pro product
        /// addon models rather than ChargifyProAddonModel.
        /// </summary>
        Task<IEnumerable<ProductAddonResponse>> HandleAsync(ChargifyProAddonGetAllProProductAddons query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The Add and Change commands differ only in the generic request argument, and both return
        /// the full ChargifyProAddonModel.
        /// </summary>
        Task<ChargifyProAddonModel> HandleAsync(ChargifyProAddonCommand<ChargifyProAddonAddRequest> command, CancellationToken cancellationToken = default);

        Task<ChargifyProAddonModel> HandleAsync(ChargifyProAddonCommand<ChargifyProAddonChangeRequest> command, CancellationToken cancellationToken = default);
    }
}
