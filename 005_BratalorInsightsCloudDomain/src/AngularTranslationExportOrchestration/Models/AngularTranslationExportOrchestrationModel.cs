/*
 * Export orchestration state built on OrchestrationModel, adding the required input that started
 * the run and a progress object with no validation attribute.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Models
{
    public class AngularTranslationExportOrchestrationModel : OrchestrationModel
    {
        [Required]
        public AngularTranslationExportOrchestrationInputModel Input { get; set; }
        public AngularTranslationExportOrchestrationProgressModel Progress { get; set; }
    }
}
