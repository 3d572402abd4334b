/*
 * Infrastructure reader for indications, taking the same get-by-id and get-all query types that
 * IIndicationQueryHandler accepts; get-by-id yields one model, get-all a PagedResult.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Indication.Models;
using Bratalor.Lucid.Cloud.Domain.Indication.Queries;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Infrastructure;

/// <summary>
/// Define una interface para el lector de Indication.
/// </summary>
public interface IIndicationReader
{
	Task<IndicationModel> HandleAsync(IndicationGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<IndicationModel>> HandleAsync(IndicationGetAllQuery query, CancellationToken cancellationToken = default);
}
