using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Aggregate;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Commands;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Infrastructure
{
    /// <summary>
    /// Loads and saves QuestionnaireResult aggregates.
    /// </summary>
    public interface IQuestionnaireResultRepository : IAggregateRepository<QuestionnaireResultIdentifier, QuestionnaireResultAggregate, QuestionnaireResultModel>
    {
    }
}
