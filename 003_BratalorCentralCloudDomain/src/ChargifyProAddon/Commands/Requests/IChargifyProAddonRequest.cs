using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a chargify pro addon command can carry.
    /// </summary>
    public interface IChargifyProAddonRequest : IAggregateRequest
    {
    }
}
