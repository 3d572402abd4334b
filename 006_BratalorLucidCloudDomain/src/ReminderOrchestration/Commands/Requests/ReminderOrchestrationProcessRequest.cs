/*
 * Request carrying no data that selects the reminder processing command on the orchestration
 * handler.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Commands.Requests
{
    public class ReminderOrchestrationProcessRequest : IReminderOrchestrationRequest
    {
        public ReminderOrchestrationProcessRequest()
        {
        }
    }
}
