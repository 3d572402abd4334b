using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Infrastructure
{
    /// <summary>
    /// Loads and saves chargify lucid distributor aggregates.
    /// </summary>
    public interface IChargifyLucidDistributorRepository : IAggregateRepository<ChargifyLucidDistributorIdentifier, ChargifyLucidDistributorAggregate, ChargifyLucidDistributorModel>
    {
    }
}
