/*
 * Declares storage reads for Insights import records. The nullable by-id result allows a missing
 * record to come back as null, while get-all returns a PagedResult built from the query.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Queries;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Infrastructure
{
    public interface ISubscriptionInsightsImportReader
    {
        Task<SubscriptionInsightsImportModel?> HandleAsync(SubscriptionInsightsImportGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<SubscriptionInsightsImportModel>> HandleAsync(SubscriptionInsightsImportGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
