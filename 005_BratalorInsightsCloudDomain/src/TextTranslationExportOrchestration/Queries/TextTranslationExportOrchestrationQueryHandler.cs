/*
 * Answers queries about text translation export runs. The three sequential queries (by id, as a
 * page, and for the last run) go straight to the run reader, and its result is returned unchanged.
 * The localization file query first checks the Id. It then reads the file's bytes from a separate
 * file reader, using the same Id as the key. The two injected readers are the only state.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Queries
{
    public class TextTranslationExportOrchestrationQueryHandler : ITextTranslationExportOrchestrationQueryHandler
    {
        /// <summary>
        /// Serves run models for the by-id, paged and last queries.
        /// </summary>
        private readonly ITextTranslationExportOrchestrationReader textTranslationExportOrchestrationReader;
        /// <summary>
        /// Returns a stored localization file as bytes, keyed by run id.
        /// </summary>
        private readonly ITextTranslationExportOrchestrationLocalizationFileReader textTranslationExportOrchestrationLocalizationFileReader;

        public TextTranslationExportOrchestrationQueryHandler(ITextTranslationExportOrchestrationReader textTranslationExportOrchestrationReader, ITextTranslationExportOrchestrationLocalizationFileReader textTranslationExportOrchestrationLocalizationFileReader)
        {
            this.textTranslationExportOrchestrationReader = textTranslationExportOrchestrationReader;
            this.textTranslationExportOrchestrationLocalizationFileReader = textTranslationExportOrchestrationLocalizationFileReader;
        }

        /// <summary>
        /// The query type picks the overload at compile time; ConfigureAwait(false) lets the
        /// continuation run without the caller's captured context.
        /// </summary>
        public async Task<TextTranslationExportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await textTranslationExportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<TextTranslationExportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return await textTranslationExportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<TextTranslationExportOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
        {
            return await textTranslationExportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The XLIFF file the export run wrote, stored under the run's id.
        /// </summary>
        public async Task<byte[]> HandleAsync(TextTranslationExportOrchestrationGetLocalizationFileQuery query, CancellationToken cancellationToken = default)
        {
            // The Id check comes first, so the file reader is called only after
            // RequiredStringValidator has returned.
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            // The bytes come back as one array, with no decoding here.
            return await textTranslationExportOrchestrationLocalizationFileReader.GetAsByteArrayAsync(query.Id, cancellationToken).ConfigureAwait(false);
        }
    }
}
