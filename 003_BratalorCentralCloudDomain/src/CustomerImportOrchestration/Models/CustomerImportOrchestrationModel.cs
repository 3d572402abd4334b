/*
 * Extends the shared orchestration model with this import's required input window and its optional
 * progress counters.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Models
{
    public class CustomerImportOrchestrationModel : OrchestrationModel
    {
        [Required]
        public CustomerImportOrchestrationInputModel Input { get; set; }

        public CustomerImportOrchestrationProgressModel Progress { get; set; }
    }
}
