/*
 * Extends the shared orchestration model with a required first-to-last month input and an optional
 * progress record of completion counters.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Models
{
    public class MonthMetricOrchestrationModel : OrchestrationModel
    {
        [Required]
        public MonthMetricOrchestrationInputModel Input { get; set; }

        public MonthMetricOrchestrationProgressModel Progress { get; set; }
    }
}
