namespace Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Models;

/// <summary>
/// SHELL
/// </summary>
public class AppTranslationImportOrchestrationCreateInputModel
{
}
