using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Models;

/// <summary>
/// The .resx file to import.
/// </summary>
public class AppTranslationImportOrchestrationCreateInputModel
{
    public FileStreamModel File { get; set; }
}
