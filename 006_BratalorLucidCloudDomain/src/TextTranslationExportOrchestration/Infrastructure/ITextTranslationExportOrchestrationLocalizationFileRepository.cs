/*
 * Declares storing an export localization file under an id, given either a stream or a byte array.
 */
namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure;

public interface ITextTranslationExportOrchestrationLocalizationFileRepository
{
	Task InsertAsync(
		string id, Stream stream, CancellationToken cancellationToken = default);

	Task InsertAsync(
		string id, byte[] bytes, CancellationToken cancellationToken = default);
}
