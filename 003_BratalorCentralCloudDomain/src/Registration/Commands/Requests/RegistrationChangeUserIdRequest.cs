/*
 * Carries the user id to assign to a registration.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeUserIdRequest : IRegistrationRequest, IAggregateRequest
    {
        public string UserId { get; set; }
    }
}
