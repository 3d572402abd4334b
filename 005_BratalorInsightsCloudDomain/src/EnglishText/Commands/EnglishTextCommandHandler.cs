/*
 * Turns English text commands into repository writes, and the overload is chosen by the request
 * type the command carries. Add builds a new aggregate and inserts it. Change loads the stored
 * aggregate, applies the request and writes it back. Remove deletes by identifier. Every write
 * goes through the one repository given at construction.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.EnglishText.Aggregate;
using Bratalor.Insights.Cloud.Domain.EnglishText.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EnglishText.Infrastructure;
using Bratalor.Insights.Cloud.Domain.EnglishText.Models;

namespace Bratalor.Insights.Cloud.Domain.EnglishText.Commands
{
    public class EnglishTextCommandHandler : IEnglishTextCommandHandler
    {
        private readonly IEnglishTextRepository englishTextRepository;

        public EnglishTextCommandHandler(IEnglishTextRepository englishTextRepository)
        {
            this.englishTextRepository = englishTextRepository;
        }

        public async Task<EnglishTextModel> HandleAsync(EnglishTextCommand<EnglishTextAddRequest> command, CancellationToken cancellationToken = new CancellationToken())
        {
            // Only the add and change overloads reject a null request; the remove overload never
            // reads it.
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            var englishText = new EnglishTextAggregate(command.Identifier, command.Request);

            // The command's user id goes along with the new aggregate, and the result is the
            // repository's model of what was stored.
            return await this.englishTextRepository.InsertAsync(englishText, command.CreatedByUserId, cancellationToken: cancellationToken)
                                                   .ConfigureAwait(false);
        }

        public async Task<EnglishTextModel> HandleAsync(EnglishTextCommand<EnglishTextChangeRequest> command, CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // This runs before anything is loaded, so if the ETag check throws, the repository is
            // never called.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var loadedEnglishText = await this.englishTextRepository.LoadAsync(command.Identifier, cancellationToken)
                                              .ConfigureAwait(false);

            // The request is applied to the loaded aggregate in memory; nothing is written until
            // UpdateAsync receives that same loaded object.
            loadedEnglishText.Aggregate.Apply(command.Request);

            return await this.englishTextRepository.UpdateAsync(loadedEnglishText, command.CreatedByUserId, cancellationToken: cancellationToken)
                                                   .ConfigureAwait(false);
        }

        public async Task HandleAsync(EnglishTextCommand<EnglishTextRemoveRequest> command, CancellationToken cancellationToken = new CancellationToken())
        {
            // Unlike the other overloads, neither the request nor the ETag is checked here.
            await this.englishTextRepository.DeleteAsync(command.Identifier, cancellationToken)
                                            .ConfigureAwait(false);
        }
    }
}
