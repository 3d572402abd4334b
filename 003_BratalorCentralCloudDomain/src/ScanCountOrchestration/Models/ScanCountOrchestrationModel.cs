using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models
{
    /// <summary>
    /// Model for Orchestration that computes the scan count metrics on billable units
    /// </summary>
    public class ScanCountOrchestrationModel : OrchestrationModel
    {
        /// <inheritdoc cref="ScanCountOrchestrationInputModel"/>
        [Required]
        public ScanCountOrchestrationInputModel Input { get; set; }

        /// <inheritdoc cref="ScanCountOrchestrationProgressModel"/>
        public ScanCountOrchestrationProgressModel? Progress { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanCountOrchestrationModel"/> class.
        /// </summary>
        public ScanCountOrchestrationModel()
        {
        }
    }
}
