/*
 * Write contract for scan results. It is limited to a single add command that returns the
 * resulting ScanResultModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Models;
namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Commands
{

    public interface IScanResultCommandHandler
    {
        Task<ScanResultModel> HandleAsync(ScanResultCommand<ScanResultAddRequest> command, CancellationToken cancellationToken = default);
    }
}
