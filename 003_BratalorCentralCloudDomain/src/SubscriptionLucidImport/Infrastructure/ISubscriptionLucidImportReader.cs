/*
 * Declares storage reads for Lucid import records. The by-id read is nullable and may return null
 * for a missing record, and the get-all read returns a PagedResult.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Queries;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Infrastructure
{
    public interface ISubscriptionLucidImportReader
    {
        Task<SubscriptionLucidImportModel?> HandleAsync(SubscriptionLucidImportGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<SubscriptionLucidImportModel>> HandleAsync(SubscriptionLucidImportGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
