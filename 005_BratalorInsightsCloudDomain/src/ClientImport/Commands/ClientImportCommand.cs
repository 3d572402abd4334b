/*
 * Binds any aggregate request to a client-import identifier and the acting user's id. Unlike the
 * client-article command, the user id here has no default.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ClientImport.Commands
{
    public class ClientImportCommand<T> : AggregateCommand<ClientImportIdentifier, T> where T:IAggregateRequest
    {
        public ClientImportCommand(ClientImportIdentifier identifier, T request, string userId) : base(identifier, request, userId)
        { }
    }
}
