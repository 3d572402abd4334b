/*
 * Wraps an English text identifier and a request of any IEnglishTextRequest kind into one command,
 * passing the optional user id to the base command.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Commands
{
    public class EnglishTextCommand<T> : AggregateCommand<EnglishTextIdentifier, T>
        where T : IEnglishTextRequest
    {
        public EnglishTextCommand(EnglishTextIdentifier identifier, T request, string userId = null)
            : base(identifier, request, userId)
        {
        }
    }
}
