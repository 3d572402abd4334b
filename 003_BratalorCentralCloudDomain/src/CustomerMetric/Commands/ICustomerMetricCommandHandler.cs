/*
 * Declares the metric commands: one adds a CustomerMetricModel, and three change it, each through
 * its own request type for a different group of metrics. Every overload returns the resulting
 * CustomerMetricModel, so the caller gets the updated model back after any of them.
 */
using Bratalor.Central.Cloud.Domain.CustomerMetric.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Commands;

public interface ICustomerMetricCommandHandler
{
    Task<CustomerMetricModel> HandleAsync(CustomerMetricCommand<CustomerMetricAddRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerMetricModel> HandleAsync(CustomerMetricCommand<CustomerMetricChangeCompass2MetricsRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerMetricModel> HandleAsync(CustomerMetricCommand<CustomerMetricChangeProMetricsRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerMetricModel> HandleAsync(CustomerMetricCommand<CustomerMetricChangeLucidMetricsRequest> command, CancellationToken cancellationToken = default);
}
