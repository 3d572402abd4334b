using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure;

/// <summary>
/// Define una interface para el lector de archivos de EnglishTextSyncOrchestration.
/// </summary>
public interface IEnglishTextSyncOrchestrationFileReader
{
	/// <summary>
	/// Maps string keys to string values for the file with the given id.
	/// </summary>
	Task<Dictionary<string, string>> GetAsync(string id, CancellationToken cancellationToken = default);
}
