/*
 * Stores an import file under an id. The overload chosen decides whether the content comes from a
 * stream or from a byte array.
 */
namespace Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Infrastructure;

public interface IAppTranslationImportOrchestrationFileRepository
{
    Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default);
    Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default);
}
