/*
 * Wraps a text translation identifier, an add or change request and an optional user id into the
 * framework's aggregate command.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands
{
    public class TextTranslationCommand<T> : AggregateCommand<TextTranslationIdentifier, T> where T: ITextTranslationRequest
    {
        public TextTranslationCommand(TextTranslationIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
