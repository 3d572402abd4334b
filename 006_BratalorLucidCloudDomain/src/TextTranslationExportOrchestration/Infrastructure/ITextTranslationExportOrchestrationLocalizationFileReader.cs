/*
 * Declares loading a stored export localization file by id and returning its content as bytes.
 */
namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure;

public interface ITextTranslationExportOrchestrationLocalizationFileReader
{
	Task<byte[]> GetAsByteArrayAsync(
		string id, CancellationToken cancellationToken = default);
}
