using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.DosageType.Infrastructure
{
    /// <summary>
    /// DosageType ID generator interface.
    /// </summary>
    public interface IDosageTypeIdGenerator
    {
        /// <summary>
        /// Gets the next identifier.
        /// </summary>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<string> GetNextIdAsync(CancellationToken cancellationToken = default);
    }
}
