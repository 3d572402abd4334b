/*
 * Command entry for monthly scan count records: it takes a create command and returns the
 * resulting stored model.
 */
using System.Threading.Tasks;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Commands.Requests;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Models;

namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Commands
{
    public interface IMonthlyScanCountCommandHandler
    {
        Task<MonthlyScanCountModel> HandleAsync(MonthlyScanCountCommand<MonthlyScanCountCreateRequest> command);
    }
}
