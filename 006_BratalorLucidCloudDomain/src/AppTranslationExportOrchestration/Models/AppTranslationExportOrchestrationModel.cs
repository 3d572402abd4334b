/*
 * Shape of an export orchestration record: the base orchestration fields, a required input holding
 * the language id, and an optional progress object.
 */
using System.ComponentModel.DataAnnotations;
using System.Net.Mail;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Models
{
	public class AppTranslationExportOrchestrationModel : OrchestrationModel
    {
        [Required]
        public AppTranslationExportOrchestrationInputModel? Input { get; set; }
        public AppTranslationExportOrchestrationProgressModel? Progress { get; set; }
    }
}
