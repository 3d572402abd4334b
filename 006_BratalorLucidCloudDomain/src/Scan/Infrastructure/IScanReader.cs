/*
 * Read contract for scans. It returns a single scan by id, a page of ScanModel or a page of client
 * id strings, and the query type chooses the overload.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;
using Bratalor.Lucid.Cloud.Domain.Scan.Queries;
namespace Bratalor.Lucid.Cloud.Domain.Scan.Infrastructure
{

    public interface IScanReader
    {
        Task<ScanModel> HandleAsync(ScanGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ScanModel>> HandleAsync(ScanGetAllQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<string>> HandleAsync(ScanGetAllClientIdsQuery query, CancellationToken cancellationToken = default);
    }
}
