using Bratalor.Insights.Cloud.Domain.Questionnaire.Aggregate;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Commands;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Infrastructure
{
    /// <summary>
    /// Loads and saves Questionnaire aggregates.
    /// </summary>
    public interface IQuestionnaireRepository : IAggregateRepository<QuestionnaireIdentifier, QuestionnaireAggregate, QuestionnaireModel>
    {
    }
}
