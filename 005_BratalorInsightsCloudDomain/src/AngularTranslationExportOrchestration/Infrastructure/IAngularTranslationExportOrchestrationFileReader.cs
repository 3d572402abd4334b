/*
 * Declares fetching an export file by id as its whole contents in a byte array.
 */
namespace Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Infrastructure;

public interface IAngularTranslationExportOrchestrationFileReader {
    Task<byte[]> GetAsByteArrayAsync(string id, CancellationToken cancellationToken = default);
}
