using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Aggregate;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Infrastructure
{
    /// <summary>
    /// Loads and saves QuestionOptionGroup aggregates; each change is kept with the request that made it.
    /// </summary>
    public interface IQuestionOptionGroupRepository : IAggregateRepository<QuestionOptionGroupIdentifier, QuestionOptionGroupAggregate, QuestionOptionGroupModel, IQuestionOptionGroupRequest>
    {
    }
}
