/*
 * Pairs a TextTranslationIdentifier with a request of any ITextTranslationRequest type and hands
 * both to the shared aggregate command base.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.TextTranslation.Commands
{
    public class TextTranslationCommand<T> : AggregateCommand<TextTranslationIdentifier, T>
        where T : ITextTranslationRequest
    {

        /// <summary>
        /// The user id is optional here and defaults to null.
        /// </summary>
        public TextTranslationCommand(TextTranslationIdentifier identifier,
            T request, string userId = null) : base(identifier, request, userId) {

        }
    
}
}
