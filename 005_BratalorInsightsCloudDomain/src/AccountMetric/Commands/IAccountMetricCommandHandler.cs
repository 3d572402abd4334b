/*
 * Declares the write side for account metrics. The request type wrapped in AccountMetricCommand
 * selects which overload runs.
 */
using Bratalor.Insights.Cloud.Domain.AccountMetric.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Commands;

public interface IAccountMetricCommandHandler {
    Task<AccountMetricModel> HandleAsync(AccountMetricCommand<AccountMetricAddOrChangeRequest> command, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Unlike add-or-change, this overload returns no model, so the caller learns only that the
    /// task completed.
    /// </summary>
    Task HandleAsync(AccountMetricCommand<AccountMetricMarkDirtyRequest> command, CancellationToken cancellationToken = default);
}
