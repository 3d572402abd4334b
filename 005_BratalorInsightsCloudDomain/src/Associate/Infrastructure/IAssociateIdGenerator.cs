/*
 * Declares an asynchronous source of new associate identifiers, returned as strings, with optional
 * cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.Associate.Infrastructure
{
    public interface IAssociateIdGenerator
    {
        Task<string> GetNextIdAsync(CancellationToken cancellationToken = default);
    }
}
