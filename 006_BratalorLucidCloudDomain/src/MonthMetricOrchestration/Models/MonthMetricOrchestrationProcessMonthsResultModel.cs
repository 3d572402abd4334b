/*
 * Reports month processing: the last completed month, which is required, and a count of completed
 * months that starts at zero.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Models
{
    public class MonthMetricOrchestrationProcessMonthsResultModel
    {
        public MonthMetricOrchestrationProcessMonthsResultModel()
        {
            CompletedMonths = 0;
        }

        [Required]
        public MonthModel LastCompletedMonth { get; set; }

        [Required]
        public int CompletedMonths { get; set; }
    }
}
