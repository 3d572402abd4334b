using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a chargify compass5 product command can carry.
    /// </summary>
    public interface IChargifyCompass5ProductRequest : IAggregateRequest
    {
    }
}
