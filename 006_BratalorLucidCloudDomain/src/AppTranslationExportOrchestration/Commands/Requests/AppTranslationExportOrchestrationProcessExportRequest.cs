using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Commands.Requests;

/// <summary>
/// SHELL
/// </summary>
public class AppTranslationExportOrchestrationProcessExportRequest : IAggregateRequest
{
}
