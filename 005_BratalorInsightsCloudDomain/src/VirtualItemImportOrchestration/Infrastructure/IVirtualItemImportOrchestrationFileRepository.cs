/*
 * Declares file storage under a string id through two InsertAsync overloads, one taking a Stream
 * and one taking a byte array.
 */
namespace Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Infrastructure;

public interface IVirtualItemImportOrchestrationFileRepository
{
    Task InsertAsync(
        string id,
        Stream stream,
        CancellationToken cancellationToken = default);

    Task InsertAsync(
        string id,
        byte[] bytes,
        CancellationToken cancellationToken = default);
}
