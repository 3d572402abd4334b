using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Commands
{
  /// <summary>
  /// Provides the command handlers for QuestionOption.
  /// </summary>
  public interface IQuestionOptionCommandHandler
  {
    /// <summary>
    /// Create, Add and Change are separate request types, so each reaches its own overload; all
    /// three return the resulting option model.
    /// </summary>
    Task<QuestionOptionModel> HandleAsync(QuestionOptionCommand<QuestionOptionCreateRequest> command, CancellationToken cancellationToken = default);
    Task<QuestionOptionModel> HandleAsync(QuestionOptionCommand<QuestionOptionAddRequest> command, CancellationToken cancellationToken = default);
    Task<QuestionOptionModel> HandleAsync(QuestionOptionCommand<QuestionOptionChangeRequest> command, CancellationToken cancellationToken = default);
  }
}
