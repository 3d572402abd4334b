/*
 * Serves read queries for month-metric orchestrations by passing each query unchanged to the
 * injected reader and returning its result. It covers lookup by id, a paged list of all
 * orchestrations and the last one. A single implementation satisfies both the feature's own
 * handler interface and the generic orchestration query interface.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Queries
{
    public class MonthMetricOrchestrationQueryHandler : IMonthMetricOrchestrationQueryHandler, IOrchestrationQueryHandler<MonthMetricOrchestrationModel>
    {
        readonly IMonthMetricOrchestrationReader monthMetricOrchestrationReader;

        public MonthMetricOrchestrationQueryHandler(IMonthMetricOrchestrationReader monthMetricOrchestrationReader)
        {
            this.monthMetricOrchestrationReader = monthMetricOrchestrationReader;
        }

        /// <summary>
        /// Awaits with ConfigureAwait(false), so the continuation does not need the caller's
        /// synchronization context; the cancellation token is passed straight through, as in the
        /// other two overloads.
        /// </summary>
        public async Task<MonthMetricOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await monthMetricOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<MonthMetricOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return await monthMetricOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<MonthMetricOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
        {
            return await monthMetricOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
    }
}
