using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.Query;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries
{
    /// <summary>
    /// Interface for QuestionOptionGroup query
    /// </summary>
    public interface IQuestionOptionGroupQueryHandler : IQueryHandler
    {
        /// <summary>
        /// Get QuestionOptionGroup by id
        /// </summary>
        /// <param name="query">The query</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>A task</returns>
        Task<QuestionOptionGroupModel> HandleAsync(QuestionOptionGroupGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get all QuestionOptionGroups
        /// </summary>
        /// <param name="query">The query</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>A task</returns>
        Task<PagedResult<QuestionOptionGroupModel>> HandleAsync(QuestionOptionGroupGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get QuestionOptionGroup events
        /// </summary>
        /// <param name="query">The query</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>A task</returns>
        Task<PagedResult<AggregateEventModel>> HandleAsync(QuestionOptionGroupGetAllEventsQuery query, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get QuestionOptionGroup event with details
        /// </summary>
        /// <param name="query">The query</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>A task</returns>
        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(QuestionOptionGroupGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken));
    }
}
