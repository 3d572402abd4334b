/*
 * Declares the queries for account metrics: one metric by id, a paged list of metrics, or a paged
 * list of ids.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Queries;

public interface IAccountMetricQueryHandler {
    Task<AccountMetricModel> HandleAsync(AccountMetricGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AccountMetricModel>> HandleAsync(AccountMetricGetAllQuery query, CancellationToken cancellationToken = default);
    /// <summary>
    /// Pages the same way as the full list but carries string ids instead of AccountMetricModel
    /// items.
    /// </summary>
    Task<PagedResult<string>> HandleAsync(AccountMetricGetAllIdsQuery query, CancellationToken cancellationToken = default);
}
