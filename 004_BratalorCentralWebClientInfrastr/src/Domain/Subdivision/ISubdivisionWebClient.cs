/*
 * Reads subdivisions from the address domain: one SubdivisionModel by id, or all of them as an
 * unpaged IEnumerable. Each call takes an optional cancellation token.
 */
using Bratalor.Address.Domain.Subdivision.Commands;
using Bratalor.Address.Domain.Subdivision.Commands.Requests;
using Bratalor.Address.Domain.Subdivision.Models;
using Bratalor.Address.Domain.Subdivision.Queries;
using ZettaVision.CloudCore.Domain;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace Bratalor.Central.WebClient.Domain.Subdivision
{
    /// <summary>
    /// What SubdivisionWebClient answers over HTTP.
    /// </summary>
    public interface ISubdivisionWebClient
    {
        Task<SubdivisionModel> HandleAsync(SubdivisionGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<IEnumerable<SubdivisionModel>> HandleAsync(SubdivisionGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
