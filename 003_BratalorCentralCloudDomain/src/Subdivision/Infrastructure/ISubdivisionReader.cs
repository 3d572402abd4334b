using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Address.Domain.Subdivision.Models;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.Subdivision.Infrastructure
{
    /// <summary>
    /// Reads subdivisions using the model from the Bratalor.Address domain.
    /// </summary>
    public interface ISubdivisionReader
    {
        /// <summary>
        /// Returns all subdivisions at once, with no filter or paging in the signature.
        /// </summary>
        Task<IEnumerable<SubdivisionModel>> GetAllAsync(CancellationToken cancellationToken = default);
    }
}
