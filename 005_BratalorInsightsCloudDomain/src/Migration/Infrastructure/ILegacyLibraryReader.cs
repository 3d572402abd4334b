/*
 * Declares an asynchronous lookup of one LegacyLibraryModel by string id. The collectionLibraryIds
 * parameter defaults to null, so callers may omit it.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Migration.Models;

namespace Bratalor.Insights.Cloud.Domain.Migration.Infrastructure
{
    public interface ILegacyLibraryReader
    {
        Task<LegacyLibraryModel> GetLibraryByIdAsync(string id, 
            IEnumerable<string> collectionLibraryIds = null, 
            CancellationToken cancellationToken = default);
    }
}
