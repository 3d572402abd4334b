/*
 * Supplies the next distributor id, with no scoping argument.
 */
namespace Bratalor.Lucid.Cloud.Domain.Distributor.Infrastructure;

public interface IDistributorIdGenerator
{
    Task<string> GetNextIdAsync(
        CancellationToken cancellationToken = default);
}
