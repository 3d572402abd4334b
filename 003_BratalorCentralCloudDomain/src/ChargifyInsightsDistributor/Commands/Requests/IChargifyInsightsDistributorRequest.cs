using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a chargify insights distributor command can carry.
    /// </summary>
    public interface IChargifyInsightsDistributorRequest : IAggregateRequest
    {
    }
}
