/*
 * A command type for setup orchestration aggregates. It fixes the identifier to
 * SetupOrchestrationIdentifier and passes the identifier, the request and the creating user's id
 * to AggregateCommand.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SetupOrchestration.Commands
{

    public class SetupOrchestrationCommand<T> : AggregateCommand<SetupOrchestrationIdentifier, T> where T : IAggregateRequest
    {

        public SetupOrchestrationCommand(SetupOrchestrationIdentifier identifier, T request, string createdByUserId)
            : base(identifier, request, createdByUserId)
        {
        }

    }

}
