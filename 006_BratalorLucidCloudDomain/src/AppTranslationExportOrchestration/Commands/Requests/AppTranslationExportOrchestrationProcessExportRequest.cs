using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Commands.Requests;

/// <summary>
/// Writes the app translation file of the run.
/// </summary>
public class AppTranslationExportOrchestrationProcessExportRequest : IAggregateRequest
{
    public AppTranslationExportOrchestrationInputModel Input { get; set; }
}
