/*
 * Extends the framework's orchestration model with this run's Input and an optional Progress
 * record. Data-annotation validation requires Input to be non-null.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Models
{
    public class CustomerMetricOrchestrationModel : OrchestrationModel
    {
        [Required]
        public CustomerMetricOrchestrationInputModel Input { get; set; }

        public CustomerMetricOrchestrationProgressModel Progress { get; set; }
    }
}
