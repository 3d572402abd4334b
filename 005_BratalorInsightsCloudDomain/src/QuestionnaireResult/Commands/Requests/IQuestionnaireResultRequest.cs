using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a QuestionnaireResultCommand can carry.
    /// </summary>
    public interface IQuestionnaireResultRequest : IAggregateRequest
    {
    }
}
