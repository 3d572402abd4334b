/*
 * Sets the user id on a registration aggregate along with the user's email and customer model. No
 * field is marked required.
 */
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Registration.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeUserIdForAggregateRequest : IRegistrationRequest, IAggregateRequest
    {
        public string UserId { get; set; }
        public string UserEmail { get; set; }
        public RegistrationCustomerModel Customer { get; set; }
    }
}
