/*
 * Progress of a sync run: an optional run date and the per-type change counts collected for it.
 */
using System;
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.EnglishText.Models;

namespace Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Models
{
    public class EnglishTextSyncOrchestrationProgressModel
    {
        public DateTime? RunDate { get; set; }

        public IEnumerable<EnglishTextSyncOrchestrationChangeModel> Changes { get; set; }
    }
}
