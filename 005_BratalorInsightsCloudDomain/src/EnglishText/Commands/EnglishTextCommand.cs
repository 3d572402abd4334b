/*
 * Wraps an English text identifier, a typed English text request and an optional user id into one
 * command.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.EnglishText.Commands
{
    public class EnglishTextCommand<T> : AggregateCommand<EnglishTextIdentifier, T> where T : Requests.IEnglishTextRequest
    {
        public EnglishTextCommand(EnglishTextIdentifier identifier, T request, string userId = null) : base(identifier, request, userId) { }
    }
}
