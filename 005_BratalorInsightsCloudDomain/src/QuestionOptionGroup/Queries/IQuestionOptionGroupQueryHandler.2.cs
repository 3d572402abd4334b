using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries
{
  /// <summary>
  /// Provides the query handlers for QuestionOptionGroup.
  /// </summary>
  public interface IQuestionOptionGroupQueryHandler
  {
    /// <summary>
    /// Same shape as the option query handler: state lookups plus two paged event history reads.
    /// </summary>
    Task<QuestionOptionGroupModel> HandleAsync(QuestionOptionGroupGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<QuestionOptionGroupModel>> HandleAsync(QuestionOptionGroupGetAllQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AggregateEventModel>> HandleAsync(QuestionOptionGroupGetAllEventsQuery query, CancellationToken cancellationToken = default);
    /// <summary>
    /// The details variant returns AggregateEventWithDetailsModel pages rather than the plain event
    /// model.
    /// </summary>
    Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(QuestionOptionGroupGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
  }
}
