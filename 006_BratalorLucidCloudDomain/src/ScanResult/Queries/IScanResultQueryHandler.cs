/*
 * Query side for scan results. It exposes only the by-id lookup, the same lookup that
 * IScanResultReader declares.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Models;
namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Queries
{

    public interface IScanResultQueryHandler
    {
        Task<ScanResultModel> HandleAsync(ScanResultGetByIdQuery query, CancellationToken cancellationToken = default);
    }
}
