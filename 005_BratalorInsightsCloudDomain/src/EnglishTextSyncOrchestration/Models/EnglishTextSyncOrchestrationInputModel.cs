/*
 * Two input shapes for the sync orchestration: a create input whose FullScan flag starts false,
 * and a run input carrying an optional cut-off date that may be null.
 */
using System;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Models
{
    public class EnglishTextSyncOrchestrationCreateInputModel
    {
        public EnglishTextSyncOrchestrationCreateInputModel()
        {
            this.FullScan = false;
        }

        public bool FullScan { get; set; }
    }

    public class EnglishTextSyncOrchestrationInputModel
    {
        public EnglishTextSyncOrchestrationInputModel()
        {
        }

        public DateTime? CutOffDate { get; set; }
    }
}
