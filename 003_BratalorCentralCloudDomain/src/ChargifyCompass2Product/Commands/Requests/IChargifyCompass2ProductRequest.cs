using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a chargify compass2 product command can carry.
    /// </summary>
    public interface IChargifyCompass2ProductRequest : IAggregateRequest
    {
    }
}
