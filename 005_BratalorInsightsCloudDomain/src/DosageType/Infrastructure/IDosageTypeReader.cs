using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.DosageType.Models;
using Bratalor.Insights.Cloud.Domain.DosageType.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DosageType.Infrastructure
{
    /// <summary>
    /// DosageType read interface.
    /// </summary>
    public interface IDosageTypeReader
    {
        /// <summary>
        /// Queries DosageType by the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<DosageTypeModel> HandleAsync(DosageTypeGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Queries DosageType by the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<PagedResult<DosageTypeModel>> HandleAsync(DosageTypeGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
