/*
 * Read contract for Insights distributors, where the query type selects the overload.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Queries
{
    public interface IChargifyInsightsDistributorQueryHandler
    {
        /// <summary>
        /// This overload and the next have the same signatures as
        /// IChargifyInsightsDistributorReader.
        /// </summary>
        Task<ChargifyInsightsDistributorModel> HandleAsync(
            ChargifyInsightsDistributorGetByIdQuery query,
            CancellationToken cancellationToken = default);

        Task<PagedResult<ChargifyInsightsDistributorModel>> HandleAsync(
            ChargifyInsightsDistributorGetAllQuery query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns only an id string, looked up by name according to the query type.
        /// </summary>
        Task<string> HandleAsync(
            ChargifyInsightsDistributorGetIdByNameFromCacheQuery query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns DistributorModel from the Insights distributor models instead of the local
        /// ChargifyInsightsDistributorModel.
        /// </summary>
        Task<IEnumerable<DistributorModel>> HandleAsync(
            ChargifyInsightsDistributorGetAllInsightsDistributors query,
            CancellationToken cancellationToken = default);
    }
}
