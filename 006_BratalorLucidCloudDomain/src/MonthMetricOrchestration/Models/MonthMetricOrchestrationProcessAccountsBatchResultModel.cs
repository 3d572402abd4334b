/*
 * Reports the outcome of one account batch: counts of completed accounts and account-months, both
 * starting at zero, plus an optional continuation token and the ids of accounts left unfinished.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Models
{
    public class MonthMetricOrchestrationProcessAccountsBatchResultModel
    {
        public MonthMetricOrchestrationProcessAccountsBatchResultModel()
        {
            CompletedAccounts = 0;
            CompletedAccountMonths = 0;
        }

        public string ContinuationToken { get; set; }

        public IEnumerable<string> UnfinishedAccountIds { get; set; }

        [Required]
        public int CompletedAccounts { get; set; }

        [Required]
        public int CompletedAccountMonths { get; set; }
    }
}
