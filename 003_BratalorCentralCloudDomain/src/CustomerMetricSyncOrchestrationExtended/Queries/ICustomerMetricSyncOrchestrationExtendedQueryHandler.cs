/*
 * Declares the read side for extended customer metric sync orchestration records. There are three
 * HandleAsync overloads, chosen at compile time by query type: a by-id query and a get-last query
 * each return a model or null, and a get-all query returns a PagedResult.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Queries;

public interface ICustomerMetricSyncOrchestrationExtendedQueryHandler
{
    Task<CustomerMetricSyncOrchestrationExtendedModel?> HandleAsync(CustomerMetricSyncOrchestrationExtendedGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<CustomerMetricSyncOrchestrationExtendedModel?> HandleAsync(CustomerMetricSyncOrchestrationExtendedGetLastQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<CustomerMetricSyncOrchestrationExtendedModel>> HandleAsync(CustomerMetricSyncOrchestrationExtendedGetAllQuery query, CancellationToken cancellationToken = default);
}
