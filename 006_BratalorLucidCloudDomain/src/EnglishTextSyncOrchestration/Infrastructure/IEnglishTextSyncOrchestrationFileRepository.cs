using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure;

/// <summary>
/// Define una interface para el respositorio de archivos de EnglishTextSyncOrchestration.
/// </summary>
public interface IEnglishTextSyncOrchestrationFileRepository
{
	/// <summary>
	/// Two overloads store the same id from a stream or from a byte array.
	/// </summary>
	Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default);

	Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default);
}
