/*
 * Wraps a payment profile request with the profile identifier and an optional user id, so handlers
 * can overload on each request type.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentProfile.Commands;

public class PaymentProfileCommand<T> : AggregateCommand<PaymentProfileIdentifier, T>
    where T : IPaymentProfileRequest
{
    public PaymentProfileCommand(PaymentProfileIdentifier identifier, T request, string userId = null)
        : base(identifier, request, userId)
    {
    }
}
