/*
 * Runs add and change commands for text translations against a repository. Adding checks the
 * target language first, then looks up the English text with the same id, then builds a new
 * aggregate and inserts it. Changing needs an ETag; it loads the stored aggregate with its
 * metadata, applies the request to it and writes it back. Both paths return the model produced by
 * the repository.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.EnglishText.Queries;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Aggregate;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTranslation.Commands
{
    public class TextTranslationCommandHandler : ITextTranslationCommandHandler
    {
        private readonly ITextTranslationRepository textTranslationRepository;
        private readonly IEnglishTextQueryHandler englishTextQueryHandler;
        private readonly ILanguageQueryHandler languageQueryHandler;

        public TextTranslationCommandHandler(ITextTranslationRepository textTranslationRepository, IEnglishTextQueryHandler englishTextQueryHandler, ILanguageQueryHandler languageQueryHandler)
        {
            this.textTranslationRepository = textTranslationRepository;
            this.englishTextQueryHandler = englishTextQueryHandler;
            this.languageQueryHandler = languageQueryHandler;
        }

        public async Task<TextTranslationModel> HandleAsync(TextTranslationCommand<TextTranslationAddRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null request is rejected before any lookup runs.
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));

            // The language is checked before the English text, so a bad language fails first even
            // when the id is also unknown.
            await ValidateAsyncNonEnglishLanguageAsync(command.Identifier.Language, cancellationToken).ConfigureAwait(false);
            // The returned model is discarded; the query serves only as a lookup, and any
            // exception it throws stops the add before anything is inserted.
            await englishTextQueryHandler.HandleAsync(new EnglishTextGetByIdQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);
            var aggregate = new TextTranslationAggregate(command.Identifier, command.Request);
            return await textTranslationRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        private async Task ValidateAsyncNonEnglishLanguageAsync(string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Runs before the comparison, so a missing language is reported by the validator
            // rather than as an English target.
            RequiredStringValidator.Validate(language, nameof(language));

            // Only the exact code "en" is refused here; "EN", for example, passes this test and
            // goes on to the language lookup.
            if (language == "en")
            {
                throw new InvalidOperationException("English is not a valid target language");
            }

            // As with the English text, the result is unused and the call acts only as an
            // existence check.
            await languageQueryHandler.HandleAsync(new LanguageGetByIdQuery()
            {
                Id = language
            }, cancellationToken).ConfigureAwait(false);
        }

        public async Task<TextTranslationModel> HandleAsync(TextTranslationCommand<TextTranslationChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));
            // Unlike the add path, a change must carry an ETag in its identifier.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregateWithMetadata = await textTranslationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // Apply changes the loaded aggregate in place, and the same wrapper, still holding its
            // loaded metadata, is then passed to UpdateAsync.
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            return await textTranslationRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }
    }
}
