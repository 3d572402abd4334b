/*
 * Wraps a questionnaire-result request of type T in an aggregate command carrying the target
 * result's identifier and the acting user's id.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Commands
{
	public class QuestionnaireResultCommand<T> : AggregateCommand<QuestionnaireResultIdentifier, T> where T : IQuestionnaireResultRequest
	{
		public QuestionnaireResultCommand(QuestionnaireResultIdentifier identifier, T request, string userId) : base(identifier, request, userId) { }
	}
}
