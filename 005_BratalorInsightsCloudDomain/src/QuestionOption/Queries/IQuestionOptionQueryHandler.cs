using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;
using ZettaVision.CloudCore.Domain.Query;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Queries
{
    /// <summary>
    /// Interface for QuestionOption query
    /// </summary>
    public interface IQuestionOptionQueryHandler : IQueryHandler
    {
        /// <summary>
        /// Get question option by id
        /// </summary>
        /// <param name="query">The query</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>A task</returns>
        Task<QuestionOptionModel> HandleAsync(QuestionOptionGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get all question options
        /// </summary>
        /// <param name="query">The query</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>A task</returns>
        Task<PagedResult<QuestionOptionModel>> HandleAsync(QuestionOptionGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get question option events
        /// </summary>
        /// <param name="query">The query</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>A task</returns>
        Task<PagedResult<AggregateEventModel>> HandleAsync(QuestionOptionGetAllEventsQuery query, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get question option events with details
        /// </summary>
        /// <param name="query">The query</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>A task</returns>
        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(QuestionOptionGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken));
    }
}
