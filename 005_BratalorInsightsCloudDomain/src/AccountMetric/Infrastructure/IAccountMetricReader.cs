/*
 * Declares the infrastructure reader for account metrics. It takes the by-id and get-all query
 * types that IAccountMetricQueryHandler also accepts and returns a model or a paged result.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Models;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Queries;

namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Infrastructure;

public interface IAccountMetricReader {
    Task<AccountMetricModel> HandleAsync(AccountMetricGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AccountMetricModel>> HandleAsync(AccountMetricGetAllQuery query, CancellationToken cancellationToken = default);
}
