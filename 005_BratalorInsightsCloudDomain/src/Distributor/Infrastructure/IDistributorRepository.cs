using Bratalor.Insights.Cloud.Domain.Distributor.Aggregate;
using Bratalor.Insights.Cloud.Domain.Distributor.Commands;
using Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure
{
    /// <summary>
    /// Loads and saves Distributor aggregates; each change is kept with the request that made it.
    /// </summary>
    public interface IDistributorRepository : IAggregateRepository<DistributorIdentifier, DistributorAggregate, DistributorModel, IDistributorRequest>
    {
    }
}
