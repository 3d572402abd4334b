/*
 * Declares the caller-facing Insights import reads over the reader's query types. The by-id result
 * is non-nullable here, unlike the reader's, and get-all stays paged.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Models;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Queries
{
    public interface ISubscriptionInsightsImportQueryHandler
    {
        Task<SubscriptionInsightsImportModel> HandleAsync(SubscriptionInsightsImportGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<SubscriptionInsightsImportModel>> HandleAsync(SubscriptionInsightsImportGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
