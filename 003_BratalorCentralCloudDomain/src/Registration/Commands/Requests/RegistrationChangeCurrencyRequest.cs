/*
 * Carries only the new currency code for a registration, and nothing here marks it required.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeCurrencyRequest : IRegistrationRequest, IAggregateRequest
    {
        public string Currency { get; set; }
    }
}
