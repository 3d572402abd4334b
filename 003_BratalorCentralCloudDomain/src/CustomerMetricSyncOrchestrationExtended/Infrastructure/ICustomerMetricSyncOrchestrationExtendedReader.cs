/*
 * Declares a reader for extended metric sync orchestration records with a single fetch by
 * CustomerMetricSyncOrchestrationExtendedGetByIdQuery and a paged fetch returning PagedResult.
 * Both methods take an optional cancellation token that defaults to none, so callers may leave it
 * out.
 */
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Models;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Infrastructure;

public interface ICustomerMetricSyncOrchestrationExtendedReader
{
    Task<CustomerMetricSyncOrchestrationExtendedModel> HandleAsync(CustomerMetricSyncOrchestrationExtendedGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<CustomerMetricSyncOrchestrationExtendedModel>> HandleAsync(CustomerMetricSyncOrchestrationExtendedGetAllQuery query, CancellationToken cancellationToken = default);
}
