/*
 * Produces the next system id as a string, without an account id.
 */
using System.Threading;
using System.Threading.Tasks;
namespace Bratalor.Lucid.Cloud.Domain.System.Infrastructure
{

    public interface ISystemIdGenerator
    {
        Task<string> GetNextIdAsync(CancellationToken cancellationToken = default);
    }
}
