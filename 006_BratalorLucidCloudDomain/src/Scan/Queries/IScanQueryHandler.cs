/*
 * Query contract for scans, with eleven HandleAsync overloads selected by query type. Results
 * include paged scans, client ids and summaries, single scans, summaries of the last scan, counts
 * wrapped in CountModel, a details view, and preference options and counts.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;
namespace Bratalor.Lucid.Cloud.Domain.Scan.Queries
{

    public interface IScanQueryHandler
    {
        Task<PagedResult<ScanModel>> HandleAsync(ScanGetAllQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<string>> HandleAsync(ScanGetAllClientIdsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ScanSummaryModel>> HandleAsync(ScanGetAllSummariesQuery query, CancellationToken cancellationToken = default);
        Task<ScanModel> HandleAsync(ScanGetByIdQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Both last-scan overloads return a ScanSummaryModel rather than a full ScanModel.
        /// </summary>
        Task<ScanSummaryModel> HandleAsync(ScanGetLastIn24HoursQuery query, CancellationToken cancellationToken = default);
        Task<ScanSummaryModel> HandleAsync(ScanGetLastQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Product and service counts share the CountModel type from the Common models namespace.
        /// </summary>
        Task<CountModel> HandleAsync(ScanGetProductCountQuery query, CancellationToken cancellationToken = default);
        Task<CountModel> HandleAsync(ScanGetServiceCountQuery query, CancellationToken cancellationToken = default);
        Task<ScanWithDetailsModel> HandleAsync(ScanGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Preference options and preference counts come back as two separate models.
        /// </summary>
        Task<ScanPreferenceOptionsModel> HandleAsync(ScanGetPreferenceOptionsQuery query, CancellationToken cancellationToken = default);
        Task<ScanPreferenceCountsModel> HandleAsync(ScanGetPreferenceCountsQuery query, CancellationToken cancellationToken = default);
    }
}
