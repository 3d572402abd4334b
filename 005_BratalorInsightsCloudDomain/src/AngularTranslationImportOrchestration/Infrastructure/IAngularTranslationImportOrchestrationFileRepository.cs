/*
 * Declares storing an import file under an id, from either a stream or a byte array.
 */
namespace Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Infrastructure;

public interface IAngularTranslationImportOrchestrationFileRepository {
    Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default);
    Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default);
}
