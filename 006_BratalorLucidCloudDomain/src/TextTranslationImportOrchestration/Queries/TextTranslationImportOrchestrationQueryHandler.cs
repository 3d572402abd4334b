/*
 * Answers import orchestration queries by passing each one, with its cancellation token, unchanged
 * to the orchestration reader and returning the reader's result. The handler adds no checks or
 * state of its own. It supports three query shapes from the framework's sequential orchestration
 * queries: by id, a paged list, and the last orchestration.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Queries
{
    public class TextTranslationImportOrchestrationQueryHandler : ITextTranslationImportOrchestrationQueryHandler
    {
        private readonly ITextTranslationImportOrchestrationReader textTranslationImportOrchestrationReader;

        public TextTranslationImportOrchestrationQueryHandler(ITextTranslationImportOrchestrationReader textTranslationImportOrchestrationReader)
        {
            this.textTranslationImportOrchestrationReader = textTranslationImportOrchestrationReader;
        }

        public async Task<TextTranslationImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await textTranslationImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The page and its continuation token come straight from the reader. Unlike the text
        /// translation list, there is no unpaged mode that gathers every page.
        /// </summary>
        public async Task<PagedResult<TextTranslationImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return await textTranslationImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Which orchestration counts as last is decided by the reader.
        /// </summary>
        public async Task<TextTranslationImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
        {
            return await textTranslationImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
    }
}
