/*
 * Read side for account period records: one by id, a paged list, and a next-id string. The command
 * handler treats both a null by-id result and an ObjectNotFoundException as meaning the record is
 * absent.
 */
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Models;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries;

namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Infrastructure
{
    public interface IAccountMonthlyScanCountReader
    {
        Task<AccountMonthlyScanCountModel> HandleAsync(AccountMonthlyScanCountGetByIdQuery query);
        Task<PagedResult<AccountMonthlyScanCountModel>> HandleAsync(AccountMonthlyScanCountGetAllQuery query);
        Task<string> HandleAsync(AccountMonthlyScanCountGetNextIdQuery query);
    }
}
