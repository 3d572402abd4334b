/*
 * Read contract for scan results. It has only a lookup by id, which returns a ScanResultModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Models;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Queries;
namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Infrastructure
{

    public interface IScanResultReader
    {
        Task<ScanResultModel> HandleAsync(ScanResultGetByIdQuery query, CancellationToken cancellationToken = default);
    }
}
