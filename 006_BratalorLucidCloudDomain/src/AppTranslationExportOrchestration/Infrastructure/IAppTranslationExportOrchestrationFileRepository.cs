/*
 * Stores export entries, given as a string-to-string dictionary, under the given id.
 */
namespace Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Infrastructure;

public interface IAppTranslationExportOrchestrationFileRepository
{
    Task InsertAsync(string id, 
        Dictionary<string, string> entries,
        CancellationToken cancellationToken = default);
}
