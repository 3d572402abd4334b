/*
 * Read side for month-keyed account records. The account handler calls the by-id overload with
 * MonthId set to the period id and Id set to the account id.
 */
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Models;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Queries;

namespace Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Infrastructure
{
    public interface IMonthlyAccountScanCountReader
    {
        Task<MonthlyAccountScanCountModel> HandleAsync(MonthlyAccountScanCountGetByIdQuery query);
        Task<PagedResult<MonthlyAccountScanCountModel>> HandleAsync(MonthlyAccountScanCountGetAllQuery query);
    }
}
