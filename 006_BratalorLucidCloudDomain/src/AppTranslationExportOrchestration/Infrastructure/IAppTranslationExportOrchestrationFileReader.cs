/*
 * Reads a stored export file back as a byte array, located by its string id.
 */
namespace Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Infrastructure;

public interface IAppTranslationExportOrchestrationFileReader
{
    Task<byte[]> GetAsByteArrayAsync(string id,
        CancellationToken cancellationToken = default);
}
