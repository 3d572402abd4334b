/*
 * Runs create and change commands for client notes. Create checks the account and client ids, asks
 * IClientNoteReader for the next note id, builds a ClientNoteAggregate and inserts it. Change
 * checks all four identifier parts, loads the stored aggregate, applies the request and updates
 * it. Both return the ClientNoteModel the repository produces.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.ClientNote.Aggregate;
using Bratalor.Insights.Cloud.Domain.ClientNote.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ClientNote.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ClientNote.Models;
using Bratalor.Insights.Cloud.Domain.ClientNote.Queries;
using Client = Bratalor.Insights.Cloud.Domain.Client;

namespace Bratalor.Insights.Cloud.Domain.ClientNote.Commands
{
    public class ClientNoteCommandHandler : IClientNoteCommandHandler
    {
        private readonly IClientNoteRepository clientNoteRepository;
        private readonly IClientNoteReader clientNoteReader;
        private readonly Client.Infrastructure.IClientReader clientReader;
        private readonly IAccountQueryHandler accountQueryHandler;

        public ClientNoteCommandHandler(
            IClientNoteRepository clientNoteRepository,
            IClientNoteReader clientNoteReader,
            Client.Infrastructure.IClientReader clientReader,
            IAccountQueryHandler accountQueryHandler)
        {
            this.clientNoteRepository = clientNoteRepository;
            this.clientNoteReader = clientNoteReader;
            this.clientReader = clientReader; 
            this.accountQueryHandler = accountQueryHandler;
        }

        public async Task<ClientNoteModel> HandleAsync(ClientNoteCommand<ClientNoteCreateRequest> command, CancellationToken cancellationToken = default)
        {
            // Without this check, a null request would fail later inside the aggregate constructor
            // with a less clear error.
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.ClientId, nameof(command.Identifier.ClientId));

            // The id must be filled before the aggregate is built, because the aggregate's Id
            // setter validates it. This writes into the caller's identifier object.
            command.Identifier.Id = await clientNoteReader.HandleAsync(
                        new ClientNoteGetNextIdQuery()
                        {
                            AccountId = command.Identifier.AccountId,
                            ClientId = command.Identifier.ClientId
                        },
                        cancellationToken)
                        .ConfigureAwait(false);

            var aggregate = new ClientNoteAggregate(command.Identifier, command.Request);

            // CreatedByUserId is passed as the user; the other three optional arguments are given
            // as null.
            var result = await clientNoteRepository.InsertAsync(aggregate, command.CreatedByUserId, null, null, null, cancellationToken)
                .ConfigureAwait(false);

            return result;
        }

        public async Task<ClientNoteModel> HandleAsync(ClientNoteCommand<ClientNoteChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.ClientId, nameof(command.Identifier.ClientId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            // Change requires an ETag, unlike create, and the ETag travels to LoadAsync inside the
            // identifier.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var loaded = await clientNoteRepository.LoadAsync(command.Identifier, cancellationToken)
                .ConfigureAwait(false);

            // The aggregate's setters enforce the title and body limits here, so an invalid value
            // throws before UpdateAsync runs.
            loaded.Aggregate.Apply(command.Request);

            var result = await clientNoteRepository.UpdateAsync(loaded, command.CreatedByUserId, null, cancellationToken)
                .ConfigureAwait(false);

            return result;
        }
    }
}
