/*
 * Supplies the next identifier for a new product group, scoped by the account id it is given.
 */
namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Infrastructure;

public interface IAccountProductGroupIdGenerator
{
    Task<string> GetNextIdAsync(
        string accountId,
        CancellationToken cancellationToken = default);
}
