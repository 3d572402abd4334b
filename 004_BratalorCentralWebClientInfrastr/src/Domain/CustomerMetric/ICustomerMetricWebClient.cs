/*
 * Declares the asynchronous client operations for CustomerMetric records as HandleAsync overloads
 * chosen by argument type. Besides a lookup, a paged list and an Add command, it has three
 * separate change commands, one each for the Pro, Compass2 and Lucid metric sets. Each one is a
 * distinct request type inside CustomerMetricCommand.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Commands;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Queries;

namespace Bratalor.Central.WebClient.Domain.CustomerMetric
{
    /// <summary>
    /// What CustomerMetricWebClient answers over HTTP.
    /// </summary>
    public interface ICustomerMetricWebClient
    {
        Task<CustomerMetricModel> HandleAsync(CustomerMetricGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<CustomerMetricModel>> HandleAsync(CustomerMetricGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Every command here returns the whole CustomerMetricModel, whichever metric set the
        /// request touches.
        /// </summary>
        Task<CustomerMetricModel> HandleAsync(CustomerMetricCommand<CustomerMetricAddRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// The Pro, Compass2 and Lucid change requests are separate types, so each metric set is
        /// changed through its own overload and never through a shared request.
        /// </summary>
        Task<CustomerMetricModel> HandleAsync(CustomerMetricCommand<CustomerMetricChangeProMetricsRequest> command, CancellationToken cancellationToken = default);

        Task<CustomerMetricModel> HandleAsync(CustomerMetricCommand<CustomerMetricChangeCompass2MetricsRequest> command, CancellationToken cancellationToken = default);

        Task<CustomerMetricModel> HandleAsync(CustomerMetricCommand<CustomerMetricChangeLucidMetricsRequest> command, CancellationToken cancellationToken = default);
    }
}
