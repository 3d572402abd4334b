/*
 * Query surface for scan count runs: one by id, a paged list, or the last run. Unlike the reader,
 * it has no next-id query.
 */
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.ScanCountRun.Models;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Queries
{
    public interface IScanCountRunQueryHandler
    {
        Task<ScanCountRunModel> HandleAsync(ScanCountRunGetByIdQuery query);
        Task<PagedResult<ScanCountRunModel>> HandleAsync(ScanCountRunGetAllQuery query);
        Task<ScanCountRunModel> HandleAsync(ScanCountRunGetLastQuery query);
    }
}
