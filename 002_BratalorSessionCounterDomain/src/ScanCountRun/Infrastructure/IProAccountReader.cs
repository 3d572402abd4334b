/*
 * Returns every clinic id the reader can see, as plain strings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Infrastructure
{
    public interface IProAccountReader
    {
        Task<IEnumerable<string>> GetAllClinicIdsAsync();
    }
}
