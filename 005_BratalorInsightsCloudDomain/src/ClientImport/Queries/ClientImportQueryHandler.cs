/*
 * Answers client import queries by handing each one straight to IClientImportReader and returning
 * the reader's result, with no checks of its own.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.ClientImport.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ClientImport.Models;

namespace Bratalor.Insights.Cloud.Domain.ClientImport.Queries
{
    public class ClientImportQueryHandler : IClientImportQueryHandler
    {
        private readonly IClientImportReader clientImportReader;

        public ClientImportQueryHandler(
            IClientImportReader clientImportReader)
        {
            this.clientImportReader = clientImportReader;
        }

        /// <summary>
        /// Unlike ClientNoteQueryHandler, this handler validates no ids, so an empty Id reaches the
        /// reader unchanged.
        /// </summary>
        public async Task<ClientImportModel> HandleAsync(
            ClientImportGetByIdQuery query,
            CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) avoids resuming on the caller's synchronization context.
            return await clientImportReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<ClientImportModel>> HandleAsync(
            ClientImportGetAllQuery query,
            CancellationToken cancellationToken = default)
        {
            return await clientImportReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
    }
}
