/*
 * Saves an import localization file under a string id from either a stream or a byte array;
 * argument type picks the overload.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Infrastructure
{
	public interface ITextTranslationImportOrchestrationLocalizationFileRepository
	{
		Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default);

		Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default);
	}
}
