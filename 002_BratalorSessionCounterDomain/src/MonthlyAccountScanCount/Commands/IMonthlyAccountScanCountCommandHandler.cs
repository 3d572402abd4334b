/*
 * Command entry for month-keyed account records. The account handler writes those records through
 * the repository directly rather than through this interface.
 */
using System.Threading.Tasks;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Commands.Requests;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Models;

namespace Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Commands
{
    public interface IMonthlyAccountScanCountCommandHandler
    {
        Task<MonthlyAccountScanCountModel> HandleAsync(MonthlyAccountScanCountCommand<MonthlyAccountScanCountCreateRequest> command);
    }
}
