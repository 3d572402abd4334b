/*
 * Query-side contract for client imports with the same two overloads as the reader: one
 * ClientImportModel by id, or a PagedResult of them.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.ClientImport.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ClientImport.Queries
{
    public interface IClientImportQueryHandler
    {
        Task<ClientImportModel> HandleAsync(ClientImportGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ClientImportModel>> HandleAsync(ClientImportGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
