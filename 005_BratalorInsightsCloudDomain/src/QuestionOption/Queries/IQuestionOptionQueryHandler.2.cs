using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Queries
{
  /// <summary>
  /// Provides the query handlers for QuestionOption.
  /// </summary>
  public interface IQuestionOptionQueryHandler
  {
    /// <summary>
    /// The first two overloads mirror the reader; the event overloads are available only at this
    /// level.
    /// </summary>
    Task<QuestionOptionModel> HandleAsync(QuestionOptionGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<QuestionOptionModel>> HandleAsync(QuestionOptionGetAllQuery query, CancellationToken cancellationToken = default);
    /// <summary>
    /// Event history queries are paged like the state queries.
    /// </summary>
    Task<PagedResult<AggregateEventModel>> HandleAsync(QuestionOptionGetAllEventsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(QuestionOptionGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
  }
}
