/*
 * Binds an agreement request of type T to the AgreementIdentifier it targets and the acting user
 * id, passing all three to the AggregateCommand base.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Agreement.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.Agreement.Commands
{
    public class AgreementCommand<T> : AggregateCommand<AgreementIdentifier, T> where T : IAgreementRequest
    {
        public AgreementCommand(AgreementIdentifier identifier, T request, string userId)
            : base(identifier, request, userId)
        {
        }
    }
}
