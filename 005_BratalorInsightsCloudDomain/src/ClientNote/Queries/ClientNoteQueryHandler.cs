/*
 * Answers client note queries by checking the required ids with RequiredStringValidator, then
 * handing the query to IClientNoteReader and returning its result unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.ClientNote.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ClientNote.Models;

namespace Bratalor.Insights.Cloud.Domain.ClientNote.Queries
{
    public class ClientNoteQueryHandler : IClientNoteQueryHandler
    {
        private readonly IClientNoteReader clientNoteReader;

        public ClientNoteQueryHandler(
            IClientNoteReader clientNoteReader)
        {
            this.clientNoteReader = clientNoteReader;
        }

        public async Task<ClientNoteModel> HandleAsync(ClientNoteGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            // All three parts of the key are checked before the reader is called, so a bad query
            // fails here instead of in the reader.
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.ClientId, nameof(query.ClientId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            return await clientNoteReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<ClientNoteModel>> HandleAsync(ClientNoteGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // The list query checks only the account and client ids; Archived and PageParameters
            // pass through as given.
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.ClientId, nameof(query.ClientId));

            return await clientNoteReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
    }
}
