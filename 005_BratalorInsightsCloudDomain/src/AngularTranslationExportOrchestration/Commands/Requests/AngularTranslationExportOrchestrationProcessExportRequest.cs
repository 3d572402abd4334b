/*
 * Carries the input for the process-export command. Input is marked Required, and the handler also
 * throws when it is null.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Commands.Requests
{
    public class AngularTranslationExportOrchestrationProcessExportRequest : IAngularTranslationExportOrchestrationRequest
    {
        [Required]
        public AngularTranslationExportOrchestrationInputModel Input { get; set; }
    }
}
