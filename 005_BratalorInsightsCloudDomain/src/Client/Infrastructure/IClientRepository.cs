using Bratalor.Insights.Cloud.Domain.Client.Aggregate;
using Bratalor.Insights.Cloud.Domain.Client.Commands;
using Bratalor.Insights.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.Client.Infrastructure
{
    /// <summary>
    /// Loads and saves Client aggregates; each change is kept with the request that made it.
    /// </summary>
    public interface IClientRepository : IAggregateRepository<ClientIdentifier, ClientAggregate, ClientModel, IClientRequest>
    {
    }
}
