/*
 * Binds a request of type T to the reminder orchestration identifier it targets, so handlers can
 * overload on the request type.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Commands
{
    public class ReminderOrchestrationCommand<T> : AggregateCommand<ReminderOrchestrationIdentifier, T> where T : IAggregateRequest
    {
        public ReminderOrchestrationCommand(ReminderOrchestrationIdentifier identifier, T request) : base(identifier, request)
        {
        }
    }
}
