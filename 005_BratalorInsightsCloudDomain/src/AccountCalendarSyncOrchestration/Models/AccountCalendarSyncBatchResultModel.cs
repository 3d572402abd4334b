/*
 * Counts the ICS files updated in one batch; the handler starts it at zero and adds one per
 * calendar updated.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Models
{
    public class AccountCalendarSyncBatchResultModel
    {
        public AccountCalendarSyncBatchResultModel()
        {
            ICSFilesUpdated = 0;
        }

        [Required]
        public int ICSFilesUpdated { get; set; }
    }
}
