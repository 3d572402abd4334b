using Bratalor.Insights.Cloud.Domain.Question.Aggregate;
using Bratalor.Insights.Cloud.Domain.Question.Commands;
using Bratalor.Insights.Cloud.Domain.Question.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Question.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.Question.Infrastructure
{
    /// <summary>
    /// Loads and saves Question aggregates; each change is kept with the request that made it.
    /// </summary>
    public interface IQuestionRepository : IAggregateRepository<QuestionIdentifier, QuestionAggregate, QuestionModel, IQuestionRequest>
    {
    }
}
