/*
 * Carries out the three English text commands against the repository. Adding builds a new
 * aggregate, whose constructor rejects ids that do not fit the requested type, and inserts it.
 * Changing requires an ETag. It loads the stored aggregate with its metadata, lets the aggregate
 * apply the new text and writes it back with that same metadata. Removing deletes by identifier
 * alone.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Aggregate;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Commands
{
    public class EnglishTextCommandHandler : IEnglishTextCommandHandler
    {
        private readonly IEnglishTextRepository englishTextRepository;

        public EnglishTextCommandHandler(IEnglishTextRepository englishTextRepository)
        {
            this.englishTextRepository = englishTextRepository;
        }

        public async Task<EnglishTextModel> HandleAsync(EnglishTextCommand<EnglishTextAddRequest> command, CancellationToken cancellationToken = default)
        {
            // A missing request fails here rather than as a null dereference inside the aggregate
            // constructor.
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

            var aggregate = new EnglishTextAggregate(command.Identifier, command.Request);

            var result = await this.englishTextRepository.InsertAsync(aggregate, command.CreatedByUserId, default, null, default, cancellationToken).ConfigureAwait(false);

            return result;
        }

        public async Task<EnglishTextModel> HandleAsync(EnglishTextCommand<EnglishTextChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

            // Checked before the load, so a change without an ETag fails without reading the
            // store.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregateWithMetadata = await this.englishTextRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // If the text is unchanged, Apply leaves the aggregate as it was loaded, but
            // UpdateAsync is still called.
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            var result = await this.englishTextRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, default, cancellationToken).ConfigureAwait(false);

            return result;
        }

        public async Task HandleAsync(EnglishTextCommand<EnglishTextRemoveRequest> command, CancellationToken cancellationToken = default)
        {
            // The remove request carries no data and is never read, so only the identifier matters
            // here.
            await this.englishTextRepository.DeleteAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        }
    }
}
