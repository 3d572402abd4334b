using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyProProduct.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a chargify pro product command can carry.
    /// </summary>
    public interface IChargifyProProductRequest : IAggregateRequest
    {
    }
}
