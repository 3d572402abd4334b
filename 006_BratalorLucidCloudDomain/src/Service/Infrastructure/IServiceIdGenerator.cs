/*
 * Produces the next service id as a string. Unlike scan ids, it takes no account id.
 */
using System.Threading;
using System.Threading.Tasks;
namespace Bratalor.Lucid.Cloud.Domain.Service.Infrastructure
{

    public interface IServiceIdGenerator
    {
        Task<string> GetNextIdAsync(CancellationToken cancellationToken = default);
    }
}
