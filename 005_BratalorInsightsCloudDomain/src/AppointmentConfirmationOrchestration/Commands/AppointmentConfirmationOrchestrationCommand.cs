/*
 * Wraps an orchestration identifier and a request of any IAggregateRequest type into an aggregate
 * command, always passing null as the base class's third argument.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Commands
{
    public class AppointmentConfirmationOrchestrationCommand<T> : AggregateCommand<AppointmentConfirmationOrchestrationIdentifier, T>
        where T : IAggregateRequest
    {
        public AppointmentConfirmationOrchestrationCommand(AppointmentConfirmationOrchestrationIdentifier identifier, T request)
            : base(identifier, request, null)
        {

        }
    }
}
