/*
 * Request to run the import step, carrying the required orchestration input whose FileId and
 * AngularProgramId the process-import handler reads.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Commands.Requests
{
    public class AngularTranslationImportOrchestrationProcessImportRequest : IAngularTranslationImportOrchestrationRequest, IAggregateRequest
    {
        [Required]
        public AngularTranslationImportOrchestrationInputModel Input { get; set; }
    }
}
