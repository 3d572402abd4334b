/*
 * Produces the next service group identifier for the account id passed in.
 */
namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Infrastructure;

public interface IAccountServiceGroupIdGenerator
{
    Task<string> GetNextIdAsync(
        string accountId,
        CancellationToken cancellationToken = default);
}
