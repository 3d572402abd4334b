/*
 * Query surface for month-keyed account records. It offers the same two reads as the reader
 * interface: a single-record lookup and a paged list.
 */
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Models;

namespace Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Queries
{
    public interface IMonthlyAccountScanCountQueryHandler
    {
        Task<MonthlyAccountScanCountModel> HandleAsync(MonthlyAccountScanCountGetByIdQuery query);
        Task<PagedResult<MonthlyAccountScanCountModel>> HandleAsync(MonthlyAccountScanCountGetAllQuery query);
    }
}
