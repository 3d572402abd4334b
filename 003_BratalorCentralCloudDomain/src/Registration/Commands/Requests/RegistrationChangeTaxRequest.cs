/*
 * Sets a registration's tax. Tax is nullable, so it can be left unset.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeTaxRequest : IRegistrationRequest, IAggregateRequest
    {
        public decimal? Tax { get; set; }
    }
}
