/*
 * Supplies the next dosage interval id, asynchronously and cancellably, and takes no input.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.DosageInterval.Infrastructure
{
    public interface IDosageIntervalIdGenerator
    {
        Task<string> GetNextIdAsync(CancellationToken cancellationToken = default);
    }
}
