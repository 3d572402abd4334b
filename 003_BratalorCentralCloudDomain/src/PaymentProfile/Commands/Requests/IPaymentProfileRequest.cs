using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentProfile.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a payment profile command can carry.
    /// </summary>
    public interface IPaymentProfileRequest : IAggregateRequest
    {
    }
}
