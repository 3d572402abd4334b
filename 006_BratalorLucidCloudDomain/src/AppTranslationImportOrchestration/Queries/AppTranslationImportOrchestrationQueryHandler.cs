/*
 * Serves read queries for app translation import orchestration records by handing each query
 * straight to the injected sequential reader. The three overloads differ only in query type: by id
 * and last return one model, and get all returns a paged result. No validation, translation or
 * reshaping happens here, so any rule on the query is enforced by the reader.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Queries
{
    public class AppTranslationImportOrchestrationQueryHandler : IAppTranslationImportOrchestrationQueryHandler
    {
        private readonly IAppTranslationImportOrchestrationReader orchestrationReader;

        public AppTranslationImportOrchestrationQueryHandler(IAppTranslationImportOrchestrationReader orchestrationReader)
        {
            this.orchestrationReader = orchestrationReader;
        }

        public async Task<AppTranslationImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            // Nothing is checked here; an empty or unknown id is left to the reader to handle.
            return await orchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<AppTranslationImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return await orchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<AppTranslationImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
        {
            return await orchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
    }
}
