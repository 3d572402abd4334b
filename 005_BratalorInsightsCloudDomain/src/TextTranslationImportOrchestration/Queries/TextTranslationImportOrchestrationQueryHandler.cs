/*
 * Answers three orchestration queries for text translation imports: get by id, get all and get
 * last. Each overload passes its query and cancellation token unchanged to the injected reader and
 * returns the reader's result. It adds no validation, mapping or caching of its own, so any checks
 * and any empty or missing-result behaviour come from the reader.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;
using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Queries
{
    public class TextTranslationImportOrchestrationQueryHandler : ITextTranslationImportOrchestrationQueryHandler
    {
        /// <summary>
        /// The single dependency; every query goes through it.
        /// </summary>
        private readonly ITextTranslationImportOrchestrationReader textTranslationImportOrchestrationReader;


        public TextTranslationImportOrchestrationQueryHandler(ITextTranslationImportOrchestrationReader textTranslationImportOrchestrationReader)
        {
            this.textTranslationImportOrchestrationReader = textTranslationImportOrchestrationReader;
        }

        /// <summary>
        /// ConfigureAwait(false) means the continuation does not resume on the caller's
        /// synchronization context.
        /// </summary>
        public async Task<TextTranslationImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await textTranslationImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// This is the only overload that returns a PagedResult rather than a single model.
        /// </summary>
        public async Task<PagedResult<TextTranslationImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await textTranslationImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Same pass-through as the other overloads, for the get-last query.
        /// </summary>
        public async Task<TextTranslationImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await textTranslationImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

    }
}
