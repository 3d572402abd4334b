/*
 * Wraps a registration request of type T with the registration identifier and an optional user id.
 * All three go unchanged to the base aggregate command.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands
{
    public class RegistrationCommand<T> : AggregateCommand<RegistrationIdentifier, T>
        where T : IRegistrationRequest
    {
        public RegistrationCommand(RegistrationIdentifier identifier, T request, string? userId = null)
            : base(identifier, request, userId)
        {
        }
    }
}
