/*
 * Query-side contract for client notes with the reader's by-id and paged get-all overloads, but
 * without its next-id lookup.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.ClientNote.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ClientNote.Queries
{
    public interface IClientNoteQueryHandler
    {
        Task<ClientNoteModel> HandleAsync(ClientNoteGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ClientNoteModel>> HandleAsync(ClientNoteGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
