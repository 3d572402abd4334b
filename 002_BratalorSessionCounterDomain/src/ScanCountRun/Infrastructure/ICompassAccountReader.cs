/*
 * Returns every account id the reader can see, as plain strings, with no filter.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Infrastructure
{
    public interface ICompassAccountReader
    {
        Task<IEnumerable<string>> GetAllAccountsAsync();
    }
}
