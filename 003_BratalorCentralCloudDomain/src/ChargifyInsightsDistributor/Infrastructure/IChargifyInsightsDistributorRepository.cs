using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Infrastructure
{
    /// <summary>
    /// Loads and saves chargify insights distributor aggregates.
    /// </summary>
    public interface IChargifyInsightsDistributorRepository : IAggregateRepository<ChargifyInsightsDistributorIdentifier, ChargifyInsightsDistributorAggregate, ChargifyInsightsDistributorModel>
    {
    }
}
