/*
 * Empty request marking a command as a payment profile removal.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentProfile.Commands.Requests;

public class PaymentProfileRemoveRequest : IPaymentProfileRequest, IAggregateRequest
{
}
