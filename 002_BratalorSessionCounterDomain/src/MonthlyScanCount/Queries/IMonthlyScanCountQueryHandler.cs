/*
 * Query surface for monthly scan counts, with the same five shapes as the account query handler:
 * by id, paged, an unpaged date-filtered list, the latest record, and a spreadsheet as bytes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Models;

namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Queries
{
    public interface IMonthlyScanCountQueryHandler
    {
        Task<MonthlyScanCountModel> HandleAsync(MonthlyScanCountGetByIdQuery query);
        Task<PagedResult<MonthlyScanCountModel>> HandleAsync(MonthlyScanCountGetAllQuery query);
        Task<IEnumerable<MonthlyScanCountModel>> HandleAsync(MonthlyScanCountGetAllWithDateFiltersQuery query);
        Task<MonthlyScanCountModel> HandleAsync(MonthlyScanCountGetLatestQuery query);
        Task<byte[]> HandleAsync(MonthlyScanCountGetExcelFileQuery query);
    }
}
