/*
 * Read side for scan count runs: by id, a paged list, the last run, and a next-id string. It
 * matches the query handler's three reads and adds the next-id lookup.
 */
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.ScanCountRun.Models;
using Bratalor.SessionCounter.Domain.ScanCountRun.Queries;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Infrastructure
{
    public interface IScanCountRunReader
    {
        Task<ScanCountRunModel> HandleAsync(ScanCountRunGetByIdQuery query);
        Task<PagedResult<ScanCountRunModel>> HandleAsync(ScanCountRunGetAllQuery query);
        Task<ScanCountRunModel> HandleAsync(ScanCountRunGetLastQuery query);
        Task<string> HandleAsync(ScanCountRunGetNextIdQuery query);
    }
}
