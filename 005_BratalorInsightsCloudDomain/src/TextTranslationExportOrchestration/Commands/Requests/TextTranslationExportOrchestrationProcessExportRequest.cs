/*
 * Request to process a translation export, carrying a single required
 * TextTranslationExportOrchestrationInputModel under the
 * ITextTranslationExportOrchestrationRequest contract.
 */
using System.ComponentModel.DataAnnotations;
using System.Text;using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Commands.Requests
{
    public class TextTranslationExportOrchestrationProcessExportRequest : ITextTranslationExportOrchestrationRequest
    {
        [Required] public TextTranslationExportOrchestrationInputModel Input { get; set; }
    }
}
