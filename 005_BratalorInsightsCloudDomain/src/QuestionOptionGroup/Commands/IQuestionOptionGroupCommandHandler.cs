/*
 * Declares the write side for question option groups as three HandleAsync overloads, each taking a
 * QuestionOptionGroupCommand generic over its request type. Create, add and change requests all
 * yield the resulting QuestionOptionGroupModel, and the generic argument alone decides which
 * overload runs.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands
{
  /// <summary>
  /// Provides the command handlers for QuestionOptionGroup.
  /// </summary>
  public interface IQuestionOptionGroupCommandHandler
  {
    Task<QuestionOptionGroupModel> HandleAsync(QuestionOptionGroupCommand<QuestionOptionGroupCreateRequest> command, CancellationToken cancellationToken = default);
    Task<QuestionOptionGroupModel> HandleAsync(QuestionOptionGroupCommand<QuestionOptionGroupAddRequest> command, CancellationToken cancellationToken = default);
    Task<QuestionOptionGroupModel> HandleAsync(QuestionOptionGroupCommand<QuestionOptionGroupChangeRequest> command, CancellationToken cancellationToken = default);
  }
}
