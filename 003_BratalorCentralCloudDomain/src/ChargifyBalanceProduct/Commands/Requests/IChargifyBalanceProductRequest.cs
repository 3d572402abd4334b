using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a chargify balance product command can carry.
    /// </summary>
    public interface IChargifyBalanceProductRequest : IAggregateRequest
    {
    }
}
