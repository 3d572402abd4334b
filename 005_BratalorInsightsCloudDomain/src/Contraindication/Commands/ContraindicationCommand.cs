/*
 * Wraps a contraindication request together with the identifier of the targeted record and the
 * acting user id; only IContraindicationRequest types are accepted.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Contraindication.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Commands
{
    public class ContraindicationCommand<T> : AggregateCommand<ContraindicationIdentifier, T> where T : IContraindicationRequest
    {
        public ContraindicationCommand(ContraindicationIdentifier identifier, T request, string userId) : 
            base(identifier, request, userId)
        {
        }
    }
}
