/*
 * Specializes aggregate commands for registrations, fixing the identifier to
 * RegistrationIdentifier and restricting payloads to registration request types.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands
{
    public class RegistrationCommand<T> : AggregateCommand<RegistrationIdentifier, T>
        where T : IRegistrationRequest
    {
        /// <summary>
        /// Forwards identifier, request and user id to the base constructor without adding any
        /// checks.
        /// </summary>
        public RegistrationCommand(RegistrationIdentifier identifier, T request, 
            string userId) : base(identifier, request, userId)
        {
        }
    }
}
