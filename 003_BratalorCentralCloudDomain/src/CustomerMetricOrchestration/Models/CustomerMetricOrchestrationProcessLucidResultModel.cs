/*
 * Reports one batch of Lucid processing. It carries skipped and updated counts, which both start
 * at zero, and a HasMore flag that starts false. It also carries a continuation token and the
 * unfinished account ids, which a later call can resume from.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Models
{
    public class CustomerMetricOrchestrationProcessLucidResultModel
    {
        public CustomerMetricOrchestrationProcessLucidResultModel()
        {
            Skipped = 0;
            Updated = 0;
            HasMore = false;
        }

        [Required]
        public int Skipped { get; set; }

        [Required]
        public int Updated { get; set; }

        public string ContinuationToken { get; set; }

        public IEnumerable<string> UnfinishedAccountIds { get; set; }

        public bool HasMore { get; set; }
    }
}
