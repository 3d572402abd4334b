/*
 * Exposes the Country lookups of the central service as typed calls. Each method posts a JSON body
 * to its relative route through the inherited PostAsync and returns the deserialized answer.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Address.Domain.Country.Models;
using Bratalor.Address.Domain.Country.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.Country
{
    /// <summary>
    /// The HTTP calls of CountryWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class CountriesClient : CentralApiClient
    {
        /// <summary>
        /// Every route is relative, so the HttpClient needs a BaseAddress.
        /// </summary>
        public CountriesClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The body is {Id}. A non-success status throws ApiException.
        /// </summary>
        public Task<SwaggerResponse<CountryModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<CountryModel>("central/Country/CountryGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The name filter is sent as Name and may be null; there are no paging fields here.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<CountryModel>>> GetAllAsync(string name, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<CountryModel>>("central/Country/CountryGetAllQuery", new { Name = name }, cancellationToken);
    }
}
