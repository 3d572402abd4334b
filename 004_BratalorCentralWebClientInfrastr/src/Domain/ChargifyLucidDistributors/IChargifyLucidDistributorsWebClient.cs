/*
 * Declares the asynchronous client operations for ChargifyLucidDistributor records as HandleAsync
 * overloads picked by the static argument type. The shape matches the Insights distributor client:
 * a lookup, a paged list, add, change and metafield commands on ChargifyLucidDistributorCommand,
 * and a paged query over Lucid distributors. Only the namespaces of the models differ.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Models;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Queries;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Lucid.Cloud.Domain.Distributor.Models;

namespace Bratalor.Central.WebClient.Domain.ChargifyLucidDistributors
{
    /// <summary>
    /// What ChargifyLucidDistributorsWebClient answers over HTTP.
    /// </summary>
    public interface IChargifyLucidDistributorsWebClient
    {
        Task<ChargifyLucidDistributorModel> HandleAsync(ChargifyLucidDistributorGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken));

        Task<PagedResult<ChargifyLucidDistributorModel>> HandleAsync(ChargifyLucidDistributorGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The Add and Change overloads share ChargifyLucidDistributorCommand, and the request type
        /// argument is what selects between them.
        /// </summary>
        Task<ChargifyLucidDistributorModel> HandleAsync(ChargifyLucidDistributorCommand<ChargifyLucidDistributorAddRequest> command, CancellationToken cancellationToken = default(CancellationToken));

        Task<ChargifyLucidDistributorModel> HandleAsync(ChargifyLucidDistributorCommand<ChargifyLucidDistributorChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// This is the only member returning a MetafieldModel rather than
        /// ChargifyLucidDistributorModel.
        /// </summary>
        Task<MetafieldModel> HandleAsync(ChargifyLucidDistributorCommand<ChargifyLucidDistributorUpdateChargifyMetafieldRequest> command, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// DistributorModel is taken from the Lucid distributor models, so it is a separate type
        /// from the Insights one. Results arrive in pages, so a caller needing all of them must
        /// request later pages itself.
        /// </summary>
        Task<PagedResult<DistributorModel>> HandleAsync(ChargifyLucidDistributorGetAllLucidDistributors query, CancellationToken cancellationToken = default(CancellationToken));
    }
}
