/*
 * Declares a source of new administrator ids, produced asynchronously as strings.
 */
namespace Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;

public interface IAdministratorIdGenerator {
    Task<string> GetNextIdAsync(CancellationToken cancellationToken = default);
}
