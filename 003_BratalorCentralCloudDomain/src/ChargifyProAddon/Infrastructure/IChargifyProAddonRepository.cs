using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.ChargifyProAddon.Infrastructure
{
    /// <summary>
    /// Loads and saves chargify pro addon aggregates.
    /// </summary>
    public interface IChargifyProAddonRepository : IAggregateRepository<ChargifyProAddonIdentifier, ChargifyProAddonAggregate, ChargifyProAddonModel>
    {
    }
}
