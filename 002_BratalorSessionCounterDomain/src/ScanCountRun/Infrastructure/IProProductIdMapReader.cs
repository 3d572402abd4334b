/*
 * Loads the whole list of products paired with generic product names in one parameterless call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Bratalor.SessionCounter.Domain.Common;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Infrastructure
{
    public interface IProProductIdMapReader
    {
        Task<IEnumerable<ProductWithGenericProductName>> HandleAsync();
    }
}
