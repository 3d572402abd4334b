/*
 * Reports one batch of Pro or Compass processing, tagged with a System string and an optional
 * Month. Updated and Skipped start at zero and HasMore starts false. The continuation token and
 * unfinished account ids carry the resume point to the next call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Models
{
    public class CustomerMetricOrchestrationProcessProOrCompassResultModel
    {
        public CustomerMetricOrchestrationProcessProOrCompassResultModel()
        {
            Skipped = 0;
            Updated = 0;
            HasMore = false;
        }

        [Required]
        public int Updated { get; set; }

        [Required]
        public int Skipped { get; set; }

        public string ContinuationToken { get; set; }

        public DateTime? Month { get; set; }

        public IEnumerable<string> UnfinishedAccountIds { get; set; }

        public string System { get; set; }

        public bool HasMore { get; set; }
    }
}
