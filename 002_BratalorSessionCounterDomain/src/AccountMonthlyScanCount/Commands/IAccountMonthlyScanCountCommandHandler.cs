/*
 * The single entry point for recording an account's counts for one period. The shown
 * implementation writes both the month-keyed and account-keyed records, then returns the account
 * record's model.
 */
using System.Threading.Tasks;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Commands.Requests;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Models;

namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Commands
{
    public interface IAccountMonthlyScanCountCommandHandler
    {
        Task<AccountMonthlyScanCountModel> HandleAsync(AccountMonthlyScanCountCommand<AccountMonthlyScanCountCreateRequest> command);
    }
}
