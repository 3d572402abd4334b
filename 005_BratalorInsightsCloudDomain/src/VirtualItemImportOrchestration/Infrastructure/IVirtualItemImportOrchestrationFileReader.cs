/*
 * Declares an asynchronous fetch of a stored file, by string id, into a MemoryStream.
 */
namespace Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Infrastructure;

public interface IVirtualItemImportOrchestrationFileReader
{
    Task<MemoryStream> GetAsync(
        string fileId,
        CancellationToken cancellationToken = default);
}
