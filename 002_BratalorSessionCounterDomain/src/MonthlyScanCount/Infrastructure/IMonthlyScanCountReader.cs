/*
 * Read side for monthly scan counts: one by id, a paged list, and a string from the next-id query.
 * It mirrors the three overloads of the account reader.
 */
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Models;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Queries;

namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Infrastructure
{
    public interface IMonthlyScanCountReader
    {
        Task<MonthlyScanCountModel> HandleAsync(MonthlyScanCountGetByIdQuery query);
        Task<PagedResult<MonthlyScanCountModel>> HandleAsync(MonthlyScanCountGetAllQuery query);
        Task<string> HandleAsync(MonthlyScanCountGetNextIdQuery query);
    }
}
