/*
 * Declares loading a stored import localization file by id and returning its content as bytes.
 */
namespace Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Infrastructure;

public interface ITextTranslationImportOrchestrationLocalizationFileReader
{
	Task<byte[]> GetAsByteArrayAsync(
		string id, CancellationToken cancellationToken = default);
}
