/*
 * Answers export-orchestration queries by delegating to two readers supplied at construction. The
 * three sequential queries (by id, all as a paged result, last) go straight to the orchestration
 * reader, and its model or page is returned unchanged. The file query first passes its Id through
 * the required-string validator, then asks the file reader for the stored export as a byte array.
 * No state is held besides the two injected readers, so the handlers can be called in any order.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Models;
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Queries
{
	public class AppTranslationExportOrchestrationQueryHandler : IAppTranslationExportOrchestrationQueryHandler
	{
		private readonly IAppTranslationExportOrchestrationReader orchestrationReader;
		private readonly IAppTranslationExportOrchestrationFileReader appTranslationExportOrchestrationFileReader;

		public AppTranslationExportOrchestrationQueryHandler(
			IAppTranslationExportOrchestrationReader orchestrationReader,
			IAppTranslationExportOrchestrationFileReader appTranslationExportOrchestrationFileReader)
		{
			this.orchestrationReader = orchestrationReader;
			this.appTranslationExportOrchestrationFileReader = appTranslationExportOrchestrationFileReader;
		}

		/// <summary>
		/// Pure pass-through; ConfigureAwait(false) here and in the other handlers avoids resuming
		/// on the caller's synchronization context.
		/// </summary>
		public async Task<AppTranslationExportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
		{
			return await orchestrationReader.HandleAsync(
					query,
					cancellationToken)
				.ConfigureAwait(false);
		}

		public async Task<PagedResult<AppTranslationExportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
		{
			return await orchestrationReader.HandleAsync(
					query,
					cancellationToken)
				.ConfigureAwait(false);
		}

		public async Task<AppTranslationExportOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
		{
			return await orchestrationReader.HandleAsync(
					query,
					cancellationToken)
				.ConfigureAwait(false);
		}

		public async Task<byte[]> HandleAsync(AppTranslationExportOrchestrationGetFileQuery query, CancellationToken cancellationToken = default)
		{
			// Validation runs before any read, so a missing id is rejected here instead of
			// reaching the file reader.
			RequiredStringValidator.Validate(query.Id, nameof(query.Id));

			return await appTranslationExportOrchestrationFileReader.GetAsByteArrayAsync(query.Id, cancellationToken)
				.ConfigureAwait(false);
		}
	}
}
