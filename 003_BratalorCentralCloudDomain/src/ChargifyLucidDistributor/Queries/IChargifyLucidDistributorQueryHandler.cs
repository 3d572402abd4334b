/*
 * Read contract for Lucid distributors, where the query type selects the overload.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Models;
using Bratalor.Lucid.Cloud.Domain.Distributor.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Queries
{
    public interface IChargifyLucidDistributorQueryHandler
    {
        /// <summary>
        /// This overload and the next have the same signatures as IChargifyLucidDistributorReader.
        /// </summary>
        Task<ChargifyLucidDistributorModel> HandleAsync(
            ChargifyLucidDistributorGetByIdQuery query,
            CancellationToken cancellationToken = default);

        Task<PagedResult<ChargifyLucidDistributorModel>> HandleAsync(
            ChargifyLucidDistributorGetAllQuery query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns only an id string, looked up by name according to the query type.
        /// </summary>
        Task<string> HandleAsync(
            ChargifyLucidDistributorGetIdByNameFromCacheQuery query,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns DistributorModel from the Lucid distributor models instead of the local
        /// ChargifyLucidDistributorModel.
        /// </summary>
        Task<IEnumerable<DistributorModel>> HandleAsync(
            ChargifyLucidDistributorGetAllLucidDistributors query,
            CancellationToken cancellationToken = default);
    }
}
