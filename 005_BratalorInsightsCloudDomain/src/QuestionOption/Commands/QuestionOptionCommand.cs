using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Commands
{
    /// <summary>
    /// Command for QuestionOption events
    /// </summary>
    /// <typeparam name="T">Request for QuestionOption events</typeparam>
    public class QuestionOptionCommand<T> : AggregateCommand<QuestionOptionIdentifier, T> where T : IQuestionOptionRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QuestionOptionCommand{T}" /> class.
        /// </summary>
        /// <param name="identifier">The identifier</param>
        /// <param name="request">The request</param>
        /// <param name="userId">The user id</param>
        public QuestionOptionCommand(QuestionOptionIdentifier identifier, T request, string userId) : base(identifier, request, userId)
        {
        }
    }
}
