/*
 * Extends the shared orchestration model with the sync's input, marked Required for
 * data-annotation validation, and an optional progress section.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Models
{
    public class EnglishTextSyncOrchestrationModel : OrchestrationModel
    {
        [Required]
        public EnglishTextSyncOrchestrationInputModel Input { get; set; }

        public EnglishTextSyncOrchestrationProgressModel Progress { get; set; }
    }
}
