/*
 * Loads an import file by id and returns it as a dictionary of string keys to string values.
 */
namespace Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Infrastructure;

public interface IAppTranslationImportOrchestrationFileReader
{
    Task<Dictionary<string, string>> GetAsync(string fileId,
        CancellationToken cancellationToken = default);
}
