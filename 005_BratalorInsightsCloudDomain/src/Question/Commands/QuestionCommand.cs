/*
 * Binds a question identifier, an IQuestionRequest of type T and the acting user id, and passes
 * all three unchanged to the AggregateCommand base.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Question.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Question.Commands
{
    public class QuestionCommand<T> : AggregateCommand<QuestionIdentifier, T>
        where T : IQuestionRequest
    {
        public QuestionCommand(QuestionIdentifier identifier, T request, string userId)
            : base(identifier, request, userId)
        {
        }
    }
}
