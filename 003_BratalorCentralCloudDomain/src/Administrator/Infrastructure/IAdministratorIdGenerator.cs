/*
 * Supplies the next administrator id; the create handler asks for one per new administrator.
 */
namespace Bratalor.Central.Cloud.Domain.Administrator.Infrastructure;

using System.Threading;
using System.Threading.Tasks;

public interface IAdministratorIdGenerator
{
    Task<string> GetNextIdAsync(CancellationToken cancellationToken = default);
}
