/*
 * Pairs a QuestionnaireIdentifier and the acting user id with a request limited to
 * IQuestionnaireRequest types, and passes all three to the base AggregateCommand. The handler's
 * overloads are chosen by the request type.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Commands
{
    public class QuestionnaireCommand<T> : AggregateCommand<QuestionnaireIdentifier, T>
        where T : IQuestionnaireRequest
    {
        public QuestionnaireCommand(QuestionnaireIdentifier identifier, T request, string userId)
            : base(identifier, request, userId)
        {
        }
    }
}
