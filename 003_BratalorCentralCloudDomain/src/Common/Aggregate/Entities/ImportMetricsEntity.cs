/*
 * Import counters, each changed only through its own Apply overload. The request only selects the
 * overload, and none of its fields are read.
 */
using Bratalor.Central.Cloud.Domain.Common.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.Common.Aggregate.Entities
{
    /// <summary>
    /// Counters kept on an import aggregate; each request adds one to its counter.
    /// </summary>
    public class ImportMetricsEntity
    {
        /// <summary>
        /// Counters start at zero and only grow, and the private setters leave the Apply methods as
        /// the only way to change them from outside this class.
        /// </summary>
        public int RunCount { get; private set; }

        public int ForceRunCount { get; private set; }

        public int CompletedCount { get; private set; }

        public int ErrorCount { get; private set; }

        public void Apply(ImportMetricsIncrementRunCountRequest request)
        {
            RunCount++;
        }

        public void Apply(ImportMetricsIncrementForceRunCountRequest request)
        {
            ForceRunCount++;
        }

        public void Apply(ImportMetricsIncrementCompletedCountRequest request)
        {
            CompletedCount++;
        }

        public void Apply(ImportMetricsIncrementErrorCountRequest request)
        {
            ErrorCount++;
        }
    }
}
