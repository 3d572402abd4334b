/*
 * Sets a registration's referral from referral contact details, which may be null.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeReferralRequest : IRegistrationRequest, IAggregateRequest
    {
        public RegistrationReferralCreateRequest Referral { get; set; }
    }
}
