/*
 * Sync orchestration record that adds the run's input and its progress to the common orchestration
 * fields.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Models
{
    public class EnglishTextSyncOrchestrationModel : OrchestrationModel
    {
        [Required]
        public EnglishTextSyncOrchestrationInputModel Input { get; set; } = null!;

        public EnglishTextSyncOrchestrationProgressModel Progress { get; set; } = null!;
    }
}
