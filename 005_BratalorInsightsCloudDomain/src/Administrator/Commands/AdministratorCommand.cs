/*
 * Wraps an administrator request, its aggregate identifier and the acting user id, restricted to
 * IAdministratorRequest types, and passes all three to AggregateCommand.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Administrator.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Commands
{
    public class AdministratorCommand<T> : AggregateCommand<AdministratorIdentifier, T> where T : IAdministratorRequest
    {
        public AdministratorCommand(AdministratorIdentifier identifier, T request, string userId) : base(identifier, request, userId)
        {
        }
    }
}
