/*
 * Storage-side read contract for client notes, dispatching by query type to one note by id or a
 * paged list of notes.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.ClientNote.Models;
using Bratalor.Insights.Cloud.Domain.ClientNote.Queries;
using ZettaVision.CloudCore.Domain;

#nullable enable

namespace Bratalor.Insights.Cloud.Domain.ClientNote.Infrastructure
{
    public interface IClientNoteReader
    {
        Task<ClientNoteModel> HandleAsync(ClientNoteGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ClientNoteModel>> HandleAsync(ClientNoteGetAllQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// The next-id query exists only on the reader, not on the query handler, and yields the id
        /// as a plain string rather than a model.
        /// </summary>
        Task<string> HandleAsync(ClientNoteGetNextIdQuery query, CancellationToken cancellationToken = default);
    }
}
