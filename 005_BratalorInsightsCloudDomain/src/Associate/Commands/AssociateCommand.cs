/*
 * Wraps an associate request of type T with the target associate's identifier and the acting
 * user's id, for the HandleAsync overloads of AssociateCommandHandler.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Associate.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Associate.Commands
{
    public class AssociateCommand<T>: AggregateCommand<AssociateIdentifier, T> where T : IAssociateRequest
    {
         public AssociateCommand(AssociateIdentifier identifier,
                                    T request,
                                    string userId): base(identifier, request, userId)
        {
            
        }
    }
}
