/*
 * Infrastructure reader for English texts, taking the same get-by-id and get-all query types as
 * the English text query handler; get-by-id yields one model and get-all a PagedResult.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Models;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Queries;

namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Infrastructure;

/// <summary>
/// Define una interface para el lector de EnglishText.
/// </summary>
public interface IEnglishTextReader
{
	Task<EnglishTextModel> HandleAsync(EnglishTextGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<EnglishTextModel>> HandleAsync(EnglishTextGetAllQuery query, CancellationToken cancellationToken = default);
}
