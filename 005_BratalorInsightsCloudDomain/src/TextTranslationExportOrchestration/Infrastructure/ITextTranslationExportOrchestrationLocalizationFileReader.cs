/*
 * Reads a stored localization file by string id and returns its whole contents as a byte array.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure
{
	public interface ITextTranslationExportOrchestrationLocalizationFileReader
	{
		Task<byte[]> GetAsByteArrayAsync(string id, CancellationToken cancellationToken = default);
	}
}
