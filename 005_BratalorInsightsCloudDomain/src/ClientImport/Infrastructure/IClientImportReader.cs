/*
 * Storage-side read contract for client imports, with one HandleAsync per query type: a lookup by
 * id yields one ClientImportModel and a get-all query yields a PagedResult page of them.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.ClientImport.Models;
using Bratalor.Insights.Cloud.Domain.ClientImport.Queries;
using ZettaVision.CloudCore.Domain;

#nullable enable

namespace Bratalor.Insights.Cloud.Domain.ClientImport.Infrastructure
{
    public interface IClientImportReader
    {
        Task<ClientImportModel> HandleAsync(ClientImportGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ClientImportModel>> HandleAsync(ClientImportGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
