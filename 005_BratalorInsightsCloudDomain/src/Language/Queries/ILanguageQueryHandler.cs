using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Language.Models;

namespace Bratalor.Insights.Cloud.Domain.Language.Queries
{
    /// <summary>
    /// Language query handler
    /// </summary>
    public interface ILanguageQueryHandler
    {
        /// <summary>
        /// Queries Language by the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<LanguageModel> HandleAsync(LanguageGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the paged filtered query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<IEnumerable<LanguageModel>> HandleAsync(LanguageGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the paged filtered query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<IEnumerable<string>> HandleAsync(LanguageGetAllIdsQuery query, CancellationToken cancellationToken = default);
    }
}
