using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Models;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DosageInterval.Infrastructure
{    
    /// <summary>
    /// DosageInterval read interface.
    /// </summary>
    public interface IDosageIntervalReader
    {
        /// <summary>
        /// Queries DosageInterval by the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<DosageIntervalModel> HandleAsync(DosageIntervalGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the paged filtered query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<PagedResult<DosageIntervalModel>> HandleAsync(DosageIntervalGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
