using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a QuestionOptionGroupCommand can carry.
    /// </summary>
    public interface IQuestionOptionGroupRequest : IAggregateRequest
    {
    }
}
