/*
 * Creates and changes text translations. Adding first checks the target language, then looks up
 * the English text by the same Id, then builds the aggregate, which validates the flag
 * combinations, and finally inserts it. Changing requires an ETag, loads the stored aggregate with
 * its metadata, applies the request and returns that metadata to the repository for the update.
 * Both paths pass the request and the command's user id to the repository along with the
 * aggregate.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Queries;
using Bratalor.Lucid.Cloud.Domain.Language.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Aggregate;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands
{
    public class TextTranslationCommandHandler : ITextTranslationCommandHandler
    {
        private readonly ITextTranslationRepository textTranslationRepository;
        private readonly IEnglishTextQueryHandler englishTextQueryHandler;
        private readonly ILanguageQueryHandler languageQueryHandler;

        public TextTranslationCommandHandler(
            ITextTranslationRepository textTranslationRepository,
            IEnglishTextQueryHandler englishTextQueryHandler,
            ILanguageQueryHandler languageQueryHandler)
        {
            this.textTranslationRepository = textTranslationRepository;
            this.englishTextQueryHandler = englishTextQueryHandler;
            this.languageQueryHandler = languageQueryHandler;
        }

        public async Task<TextTranslationModel> HandleAsync(TextTranslationCommand<TextTranslationAddRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The language is checked before the English text lookup and before the aggregate
            // exists, so a bad language stops the command before any write.
            await ValidateAsyncNonEnglishLanguageAsync(command.Identifier.Language, cancellationToken).ConfigureAwait(false);

            // The returned English text is not used. Only the call's completion or exception
            // matters, and it happens before the aggregate is built.
            await englishTextQueryHandler.HandleAsync(new EnglishTextGetByIdQuery {Id = command.Identifier.Id}, cancellationToken).ConfigureAwait(false);

            var aggregate = new TextTranslationAggregate(command.Identifier, command.Request);
            
            return await textTranslationRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        private async Task ValidateAsyncNonEnglishLanguageAsync(string language, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(language, nameof(language));

            // The comparison is exact and case-sensitive, so only "en" is rejected here. Any other
            // value, such as "EN", goes on to the language lookup.
            if (language == "en")
            {
                throw new InvalidOperationException("English is not a valid target language");
            }

            await languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = language }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Unlike adding, changing does not recheck the language or the English text. It relies on
        /// the translation already being stored.
        /// </summary>
        public async Task<TextTranslationModel> HandleAsync(TextTranslationCommand<TextTranslationChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // An ETag is required only for changes. The identifier carrying it is the one passed
            // to LoadAsync.
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var aggregateWithMetadata = await textTranslationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Apply runs the aggregate's validators. If they throw, UpdateAsync is never reached,
            // so nothing is written.
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            return await textTranslationRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }
    }
}
