/*
 * Read side for setup orchestrations: each of the three overloads forwards its query (by id, paged
 * list or last) unchanged to the injected reader and returns the reader's result. The handler adds
 * no filtering or validation, so what a missing id or an empty page yields depends on the reader
 * alone.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;
using Bratalor.Insights.Cloud.Domain.SetupOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.SetupOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.SetupOrchestration.Queries
{
    public class SetupOrchestrationQueryHandler : ISetupOrchestrationQueryHandler
    {
        #region Fields

        private readonly ISetupOrchestrationReader setupOrchestrationReader;

        #endregion

        #region Public Methods

        /// <summary>
        /// Only stores the reader, without a null check, so a null reader fails on the first query.
        /// </summary>
        public SetupOrchestrationQueryHandler(ISetupOrchestrationReader setupOrchestrationReader)
        {
            this.setupOrchestrationReader = setupOrchestrationReader;
        }

        public async Task<SetupOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            return await setupOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<SetupOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            return await setupOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns one model rather than a page; which orchestration it is comes entirely from the
        /// reader.
        /// </summary>
        public async Task<SetupOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            return await setupOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        #endregion
    }
}
