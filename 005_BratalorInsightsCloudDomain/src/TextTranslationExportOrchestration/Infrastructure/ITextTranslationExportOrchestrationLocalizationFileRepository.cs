/*
 * Stores a localization file under a string id from either a stream or a byte array; both
 * overloads return a plain Task.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure
{
	public interface ITextTranslationExportOrchestrationLocalizationFileRepository
	{
		Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default);

		Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default);
	}
}
