using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Question.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a QuestionCommand can carry.
    /// </summary>
    public interface IQuestionRequest : IAggregateRequest
    {
    }
}
