/*
 * Holds a count of processed items for an orchestration's progress.
 */
namespace Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Models
{
    public class ReminderOrchestrationProgressModel
    {
        public int Processed { get; set; }
    }
}
