/*
 * Produces the next administrator id; unlike the group and client generators, it takes no account
 * id.
 */
namespace Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;

public interface IAdministratorIdGenerator
{
    Task<string> GetNextIdAsync(CancellationToken cancellationToken = default);
}
