/*
 * Shape of an import orchestration record: base orchestration fields, the required input naming
 * the stored file, and optional progress counts.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Models
{
	public class AppTranslationImportOrchestrationModel : OrchestrationModel
    {
        [Required]
        public AppTranslationImportOrchestrationInputModel? Input { get; set; }
        public AppTranslationImportOrchestrationProgressModel? Progress { get; set; }
    }
}
