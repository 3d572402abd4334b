/*
 * Answers queries about text translation export runs. The three orchestration queries go straight
 * to the orchestration reader, and the localization file a run wrote is read as bytes from the
 * file reader by the run id.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Models;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Queries
{
	public class TextTranslationExportOrchestrationQueryHandler : ITextTranslationExportOrchestrationQueryHandler
	{
		/// <summary>
		/// Holds the run records; each by-id, list and last-run query is passed to it unchanged.
		/// </summary>
		private readonly ITextTranslationExportOrchestrationReader orchestrationReader;
		/// <summary>
		/// Holds the written files, keyed by the id of the run that wrote them.
		/// </summary>
		private readonly ITextTranslationExportOrchestrationLocalizationFileReader localizationFileReader;

		public TextTranslationExportOrchestrationQueryHandler(
			ITextTranslationExportOrchestrationReader orchestrationReader,
			ITextTranslationExportOrchestrationLocalizationFileReader localizationFileReader)
		{
			this.orchestrationReader = orchestrationReader;
			this.localizationFileReader = localizationFileReader;
		}

		public async Task<TextTranslationExportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
		{
			return await orchestrationReader.HandleAsync(
					query,
					cancellationToken)
				.ConfigureAwait(false);
		}

		public async Task<PagedResult<TextTranslationExportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
		{
			return await orchestrationReader.HandleAsync(
					query,
					cancellationToken)
				.ConfigureAwait(false);
		}

		/// <summary>
		/// Returns whatever the reader gives as the last run; no filtering happens here.
		/// </summary>
		public async Task<TextTranslationExportOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
		{
			return await orchestrationReader.HandleAsync(
					query,
					cancellationToken)
				.ConfigureAwait(false);
		}

		/// <summary>
		/// An empty id fails before the file reader is called; the whole file comes back as one
		/// byte array.
		/// </summary>
		public async Task<byte[]> HandleAsync(TextTranslationExportOrchestrationGetLocalizationFileQuery query, CancellationToken cancellationToken = default)
		{
			RequiredStringValidator.Validate(query.Id, nameof(query.Id));

			return await localizationFileReader.GetAsByteArrayAsync(query.Id, cancellationToken)
				.ConfigureAwait(false);
		}
	}
}
