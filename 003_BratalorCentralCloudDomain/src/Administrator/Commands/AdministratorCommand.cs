/*
 * Wraps an administrator request of type T with the AdministratorIdentifier it targets and an
 * optional acting user id, and hands all three to the AggregateCommand base.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.Cloud.Domain.Administrator.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.Administrator.Commands
{
    public class AdministratorCommand<T> : AggregateCommand<AdministratorIdentifier, T> where T : IAdministratorRequest
    {
        /// <summary>
        /// The userId defaults to null, so a command can be built without naming the acting user.
        /// </summary>
        public AdministratorCommand(AdministratorIdentifier identifier, T request, string userId = null)
            : base(identifier, request, userId)
        {
        }
    }
}
