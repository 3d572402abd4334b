/*
 * Orchestration state extended with a progress record holding the count of processed reminders.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Models
{
    public class ReminderOrchestrationModel : OrchestrationModel
    {
        public ReminderOrchestrationProgressModel Progress { get; set; }
    }
}
