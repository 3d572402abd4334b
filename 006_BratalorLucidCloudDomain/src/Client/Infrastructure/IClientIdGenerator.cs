/*
 * Supplies the next client id, scoped by the account id passed in.
 */
namespace Bratalor.Lucid.Cloud.Domain.Client.Infrastructure;

public interface IClientIdGenerator
{
    Task<string> GetNextIdAsync(
        string accountId,
        CancellationToken cancellationToken = default);
}
