using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Infrastructure;

/// <summary>
/// Define una interface para el generador de ids de Indication.
/// </summary>
public interface IIndicationIdGenerator
{
	/// <summary>
	/// Async because the next id comes from outside the domain layer.
	/// </summary>
	Task<string> GetNextIdAsync(CancellationToken cancellationToken = default);
}
