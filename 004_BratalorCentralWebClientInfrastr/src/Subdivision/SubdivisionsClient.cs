/*
 * Gives typed access to two subdivision queries, both posted under the central/Registration route
 * prefix. The country id is always sent next to the subdivision id or name, and no state is kept
 * between calls.
 */
using Bratalor.Address.Domain.Subdivision.Commands;
using Bratalor.Address.Domain.Subdivision.Commands.Requests;
using Bratalor.Address.Domain.Subdivision.Models;
using Bratalor.Address.Domain.Subdivision.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace Bratalor.Central.WebClient.Infrastructure.Subdivision
{
    /// <summary>
    /// The HTTP calls of SubdivisionWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class SubdivisionsClient : CentralApiClient
    {
        public SubdivisionsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// Country id and subdivision id go together in one body. Both property names must match
        /// what the host reads.
        /// </summary>
        public Task<SwaggerResponse<SubdivisionModel>> GetByIdAsync(string countryId, string id, CancellationToken cancellationToken = default) =>
            PostAsync<SubdivisionModel>("central/Registration/SubdivisionGetByIdQuery", new { CountryId = countryId, Id = id }, cancellationToken);

        /// <summary>
        /// The arguments are passed through unchanged, so a null name reaches the host as null in
        /// the body.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<SubdivisionModel>>> GetAllAsync(string countryId, string name, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<SubdivisionModel>>("central/Registration/SubdivisionGetAllQuery", new { CountryId = countryId, Name = name }, cancellationToken);
    }
}
