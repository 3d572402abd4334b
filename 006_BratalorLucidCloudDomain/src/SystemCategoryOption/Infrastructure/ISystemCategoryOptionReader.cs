/*
 * Reads every system category option at once as an IEnumerable, with no paging or filter
 * parameter.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.SystemCategoryOption.Models;
namespace Bratalor.Lucid.Cloud.Domain.SystemCategoryOption.Infrastructure
{

    public interface ISystemCategoryOptionReader
    {
        Task<IEnumerable<SystemCategoryOptionModel>> GetAllAsync(CancellationToken cancellationToken = default);
    }
}
