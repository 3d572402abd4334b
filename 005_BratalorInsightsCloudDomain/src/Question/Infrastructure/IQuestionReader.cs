/*
 * Declares two HandleAsync overloads chosen by query type: one returns a QuestionModel by id, the
 * other a PagedResult of them. Each takes an optional cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Question.Models;
using Bratalor.Insights.Cloud.Domain.Question.Queries;

namespace Bratalor.Insights.Cloud.Domain.Question.Infrastructure
{
    public interface IQuestionReader
    {
        Task<QuestionModel> HandleAsync(QuestionGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<QuestionModel>> HandleAsync(QuestionGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
