/*
 * Answers the three sequential orchestration queries over monitor runs: one by id, a paged list of
 * all runs, and the latest run. Each query and its cancellation token go straight to the injected
 * reader, and this handler adds no checks, caching or changes of its own.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Queries
{
    public class LastOrchestrationMonitorOrchestrationQueryHandler : ILastOrchestrationMonitorOrchestrationQueryHandler
    {
        private readonly ILastOrchestrationMonitorOrchestrationReader reader;

        public LastOrchestrationMonitorOrchestrationQueryHandler(ILastOrchestrationMonitorOrchestrationReader reader)
        {
            this.reader = reader;
        }

        public Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default) =>
            reader.HandleAsync(query, cancellationToken);

        /// <summary>
        /// Returns the reader's PagedResult unchanged, so page size and ordering are whatever the
        /// reader applies.
        /// </summary>
        public Task<PagedResult<LastOrchestrationMonitorOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default) =>
            reader.HandleAsync(query, cancellationToken);

        /// <summary>
        /// Nothing is caught here, unlike AddOrchestrationAsync in LastOrchestrationQueryHandler,
        /// which drops an ObjectNotFoundException from this same kind of query.
        /// </summary>
        public Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default) =>
            reader.HandleAsync(query, cancellationToken);
    }
}
