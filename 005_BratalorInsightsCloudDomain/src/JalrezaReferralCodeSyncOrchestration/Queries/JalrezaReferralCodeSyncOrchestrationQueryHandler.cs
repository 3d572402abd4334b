using Newtonsoft.Json;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Queries
{
    /// <summary>
    /// Oh sreferralcode sync orchestration query handler.
    /// </summary>
    public class JalrezaReferralCodeSyncOrchestrationQueryHandler : IJalrezaReferralCodeSyncOrchestrationQueryHandler, IOrchestrationQueryHandler<JalrezaReferralCodeSyncOrchestrationModel>
    {
        /// <summary>
        /// A single reader serves all three orchestration queries; this handler only forwards to it
        /// and adds no logic of its own.
        /// </summary>
        private readonly IJalrezaReferralCodeSyncOrchestrationReader jalrezaReferralCodeSyncOrchestrationReader;

        /// <summary>
        /// Initializes a new instance of the <see cref="JalrezaReferralCodeSyncOrchestrationQueryHandler"/> class.
        /// </summary>
        /// <param name="jalrezaReferralCodeSyncOrchestrationReader">Oh sreferralcode sync orchestration reader.</param>
        public JalrezaReferralCodeSyncOrchestrationQueryHandler(IJalrezaReferralCodeSyncOrchestrationReader jalrezaReferralCodeSyncOrchestrationReader)
        {
            this.jalrezaReferralCodeSyncOrchestrationReader = jalrezaReferralCodeSyncOrchestrationReader;
        }

        /// <summary>
        /// Handle async OrchestrationSequentialGetByIdQuery.
        /// </summary>
        /// <param name="query">Request.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task OrchestrationSequentialGetByIdQuery a JalrezaReferralCodeSyncOrchestrationModel.</returns>
        public async Task<JalrezaReferralCodeSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            // Returns whatever the reader yields for the id. History is included only when the
            // query sets IncludeHistory.
            var result = await jalrezaReferralCodeSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Handle async OrchestrationSequentialGetAllQuery.
        /// </summary>
        /// <param name="query">Request.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task OrchestrationSequentialGetAllQuery a JalrezaReferralCodeSyncOrchestrationModel paged result.</returns>
        public async Task<PagedResult<JalrezaReferralCodeSyncOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // Paging, the status filter and the created-after and created-before bounds are all
            // applied by the reader.
            var result = await jalrezaReferralCodeSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Handle async OrchestrationSequentialGetLastQuery.
        /// </summary>
        /// <param name="query">Request.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task OrchestrationSequentialGetLastQuery a JalrezaReferralCodeSyncOrchestrationModel.</returns>
        public async Task<JalrezaReferralCodeSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
        {
            // Returns the most recent sync run as the reader orders them, so callers can show the
            // latest sync status without knowing its id.
            var result = await jalrezaReferralCodeSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            return result;
        }
    }

}
