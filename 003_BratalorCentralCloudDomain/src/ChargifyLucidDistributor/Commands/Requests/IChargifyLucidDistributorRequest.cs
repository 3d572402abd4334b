using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a chargify lucid distributor command can carry.
    /// </summary>
    public interface IChargifyLucidDistributorRequest : IAggregateRequest
    {
    }
}
