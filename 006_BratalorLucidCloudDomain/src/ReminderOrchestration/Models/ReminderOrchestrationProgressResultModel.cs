/*
 * Result of one processing run: how many reminders were handled and whether more remain for
 * another run.
 */
namespace Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Models
{
    public class ReminderOrchestrationProgressResultModel
    {
        public ReminderOrchestrationProgressResultModel()
        {
            Processed = 0;
            HasMore = false;
        }

        public int Processed { get; set; }

        public bool HasMore { get; set; }
    }
}
