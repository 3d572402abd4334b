using Bratalor.Insights.Cloud.Domain.QuestionOption.Aggregate;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Commands;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Infrastructure
{
    /// <summary>
    /// Loads and saves QuestionOption aggregates; each change is kept with the request that made it.
    /// </summary>
    public interface IQuestionOptionRepository : IAggregateRepository<QuestionOptionIdentifier, QuestionOptionAggregate, QuestionOptionModel, IQuestionOptionRequest>
    {
    }
}
