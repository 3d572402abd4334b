/*
 * Holds running counts for an orchestration: completed accounts, account-months and months, all
 * starting at zero; the names match the counters in the two result models.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Models
{
    public class MonthMetricOrchestrationProgressModel
    {
        public MonthMetricOrchestrationProgressModel()
        {
            CompletedAccounts = 0;
            CompletedAccountMonths = 0;
            CompletedMonths = 0;
        }

        [Required]
        public int CompletedAccounts { get; set; }

        [Required]
        public int CompletedAccountMonths { get; set; }

        [Required]
        public int CompletedMonths { get; set; }
    }
}
