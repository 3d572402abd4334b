using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Queries;

/// <summary>
/// Define una interface para el manejador de consultas de EnglishText.
/// </summary>
public interface IEnglishTextQueryHandler
{
	/// <summary>
	/// Mirrors the reader's signatures for English text lookups.
	/// </summary>
	Task<EnglishTextModel> HandleAsync(EnglishTextGetByIdQuery query, CancellationToken cancellationToken = default);
	/// <summary>
	/// Paged listing; paging settings come in the query.
	/// </summary>
	Task<PagedResult<EnglishTextModel>> HandleAsync(EnglishTextGetAllQuery query, CancellationToken cancellationToken = default);
}
