/*
 * Extends the shared orchestration model with this run's required input and its progress counters.
 * Progress has no Required attribute, so it may be absent.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Models
{
    public class DistributorProductImportOrchestrationModel : OrchestrationModel
    {
        [Required]
        public DistributorProductImportOrchestrationInputModel Input { get; set; }
        public DistributorProductImportOrchestrationProgressModel Progress { get; set; }
    }
}
