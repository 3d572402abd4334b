/*
 * Has no fields, so the request type alone carries the intent.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationRemoveReferralRequest : IRegistrationRequest, IAggregateRequest
    {
    }
}
