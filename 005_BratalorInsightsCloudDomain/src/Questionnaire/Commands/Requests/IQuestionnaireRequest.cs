using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a QuestionnaireCommand can carry.
    /// </summary>
    public interface IQuestionnaireRequest : IAggregateRequest
    {
    }
}
