/*
 * Declares the asynchronous client operations for ChargifyInsightsDistributor records as
 * HandleAsync overloads chosen by argument type. It offers a single lookup, a paged list, and add,
 * change and metafield commands built on ChargifyInsightsDistributorCommand. It also has a paged
 * query over the Insights distributors themselves. Unlike the product clients, that list of
 * outside items comes back as a PagedResult rather than a plain sequence.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Models;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Queries;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;

namespace Bratalor.Central.WebClient.Domain.ChargifyInsightsDistributors
{
    /// <summary>
    /// What ChargifyInsightsDistributorsWebClient answers over HTTP.
    /// </summary>
    public interface IChargifyInsightsDistributorsWebClient
    {
        Task<ChargifyInsightsDistributorModel> HandleAsync(ChargifyInsightsDistributorGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken));

        Task<PagedResult<ChargifyInsightsDistributorModel>> HandleAsync(ChargifyInsightsDistributorGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The Add and Change overloads differ only in the request type argument of the command
        /// wrapper, and both return the full ChargifyInsightsDistributorModel.
        /// </summary>
        Task<ChargifyInsightsDistributorModel> HandleAsync(ChargifyInsightsDistributorCommand<ChargifyInsightsDistributorAddRequest> command, CancellationToken cancellationToken = default(CancellationToken));

        Task<ChargifyInsightsDistributorModel> HandleAsync(ChargifyInsightsDistributorCommand<ChargifyInsightsDistributorChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The result is a MetafieldModel instead of the distributor model.
        /// </summary>
        Task<MetafieldModel> HandleAsync(ChargifyInsightsDistributorCommand<ChargifyInsightsDistributorUpdateChargifyMetafieldRequest> command, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns pages of DistributorModel from the Insights distributor models. This type
        /// differs from the DistributorModel used by the Lucid client even though the names match.
        /// Callers must walk the pages to see every distributor.
        /// </summary>
        Task<PagedResult<DistributorModel>> HandleAsync(ChargifyInsightsDistributorGetAllInsightsDistributors query, CancellationToken cancellationToken = default(CancellationToken));
    }
}
