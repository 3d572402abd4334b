/*
 * Supplies the next client group id, scoped by the given account id.
 */
namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Infrastructure;

public interface IClientGroupIdGenerator
{
    Task<string> GetNextIdAsync(
        string accountId,
        CancellationToken cancellationToken = default);
}
