/*
 * Serves read requests for Angular translation export orchestrations. The three orchestration
 * queries (by id, all with paging, and last) are forwarded unchanged to the orchestration reader.
 * The file query goes to a separate file reader, which returns the export as raw bytes. The
 * handler holds only the two injected readers and keeps no state between calls.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Queries
{
    public class AngularTranslationExportOrchestrationQueryHandler : IAngularTranslationExportOrchestrationQueryHandler, IOrchestrationQueryHandler<AngularTranslationExportOrchestrationModel>
    {
        private readonly IAngularTranslationExportOrchestrationReader angularTranslationExportOrchestrationReader;
        private readonly IAngularTranslationExportOrchestrationFileReader angularTranslationExportOrchestrationFileReader;

        public AngularTranslationExportOrchestrationQueryHandler(
           IAngularTranslationExportOrchestrationReader angularTranslationExportOrchestrationReader
           , IAngularTranslationExportOrchestrationFileReader angularTranslationExportOrchestrationFileReader)
        {
            this.angularTranslationExportOrchestrationReader = angularTranslationExportOrchestrationReader;
            this.angularTranslationExportOrchestrationFileReader = angularTranslationExportOrchestrationFileReader;
        }

        /// <summary>
        /// Passes the query and token straight through, adding no validation or mapping of its own;
        /// the two overloads below do the same.
        /// </summary>
        public async Task<AngularTranslationExportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await this.angularTranslationExportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<AngularTranslationExportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query,
            CancellationToken cancellationToken = default)
        {
            return await this.angularTranslationExportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<AngularTranslationExportOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
        {
            return await this.angularTranslationExportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the stored export file for the orchestration Id as a byte array.
        /// </summary>
        public async Task<byte[]> HandleAsync(AngularTranslationExportOrchestrationGetFileQuery query,
            CancellationToken cancellationToken = default)
        {
            // The Id is validated before the file reader is called, so a missing Id fails here and
            // the read is never attempted.
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            return await this.angularTranslationExportOrchestrationFileReader.GetAsByteArrayAsync(query.Id, cancellationToken).ConfigureAwait(false);
        }
    }
}
