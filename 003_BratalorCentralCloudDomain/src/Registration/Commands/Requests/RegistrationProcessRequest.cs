/*
 * Asks for a registration to be processed, with an optional payment profile id, payment token and
 * gateway handle.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationProcessRequest : IRegistrationRequest, IAggregateRequest
    {
        public string PaymentProfileId { get; set; }
        public string PaymentToken { get; set; }
        public string GatewayHandle { get; set; }
    }
}
