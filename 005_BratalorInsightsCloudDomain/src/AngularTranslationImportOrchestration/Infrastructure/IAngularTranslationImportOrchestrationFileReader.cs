/*
 * Declares reading an import file by id into a dictionary of string keys and string values.
 */
namespace Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Infrastructure;

public interface IAngularTranslationImportOrchestrationFileReader {
    Task<Dictionary<string, string>> GetAsync(string fileId, CancellationToken cancellationToken = default);
}
