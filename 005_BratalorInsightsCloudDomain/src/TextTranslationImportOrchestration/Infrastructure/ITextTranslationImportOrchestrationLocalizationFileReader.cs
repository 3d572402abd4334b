/*
 * Loads a stored import localization file by string id, returning its whole contents as a byte
 * array.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Infrastructure
{
	public interface ITextTranslationImportOrchestrationLocalizationFileReader
	{
		Task<byte[]> GetAsByteArrayAsync(string id, CancellationToken cancellationToken = default);
	}
}
