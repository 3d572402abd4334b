/*
 * Query surface for account period records, with five shapes: by id, a paged list, an unpaged list
 * filtered by dates, the latest record, and a spreadsheet file. The file comes back as a byte
 * array, so the whole file is held in memory when returned.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Models;

namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries
{
    public interface IAccountMonthlyScanCountQueryHandler
    {
        Task<AccountMonthlyScanCountModel> HandleAsync(AccountMonthlyScanCountGetByIdQuery query);
        Task<PagedResult<AccountMonthlyScanCountModel>> HandleAsync(AccountMonthlyScanCountGetAllQuery query);
        Task<IEnumerable<AccountMonthlyScanCountModel>> HandleAsync(AccountMonthlyScanCountGetAllWithDateFiltersQuery query);
        Task<AccountMonthlyScanCountModel> HandleAsync(AccountMonthlyScanCountGetLatestQuery query);
        Task<byte[]> HandleAsync(AccountMonthlyScanCountGetExcelFileQuery query);
    }
}
