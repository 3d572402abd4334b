/*
 * Tracks a sync orchestration's progress as the number of ICS files updated, set to zero in the
 * constructor.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Models
{
    public class AccountCalendarSyncOrchestrationProgressModel
    {
        public AccountCalendarSyncOrchestrationProgressModel()
        {
            ICSFilesUpdated = 0;
        }

        [Required]
        public int ICSFilesUpdated { get; set; }
    }
}
