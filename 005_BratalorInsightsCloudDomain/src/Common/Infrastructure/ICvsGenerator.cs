/*
 * Turns a sequence of arbitrary objects into CSV content and returns it as a byte array,
 * asynchronously.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface ICvsGenerator
    {
        Task<byte[]> GetCsvAsync(IEnumerable<object> items, CancellationToken cancellationToken = default);
    }
}
