/*
 * Records a payment token error message on a registration. Error is optional.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangePaymentTokenErrorRequest : IRegistrationRequest, IAggregateRequest
    {
        public string Error { get; set; }
    }
}
