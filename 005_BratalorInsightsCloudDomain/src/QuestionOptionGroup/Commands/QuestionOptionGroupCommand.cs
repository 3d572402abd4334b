/*
 * Passes a question option group identifier, a request of any IQuestionOptionGroupRequest type and
 * the acting user's id unchanged to AggregateCommand.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands
{
    public class QuestionOptionGroupCommand<T> : AggregateCommand<QuestionOptionGroupIdentifier, T> where T : IQuestionOptionGroupRequest
    {
        public QuestionOptionGroupCommand(QuestionOptionGroupIdentifier identifier, T request, string userId) : base(identifier, request, userId)
        {
        }
    }
}
