using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a QuestionOptionCommand can carry.
    /// </summary>
    public interface IQuestionOptionRequest : IAggregateRequest
    {
    }
}
