/*
 * Declares read-only client operations for countries: a lookup by id and an unpaged list of all of
 * them. The query and model types come from the Bratalor.Address domain rather than the Central
 * domain used by most neighbouring clients.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Address.Domain.Country.Models;
using Bratalor.Address.Domain.Country.Queries;

namespace Bratalor.Central.WebClient.Domain.Country
{
    /// <summary>
    /// What CountryWebClient answers over HTTP.
    /// </summary>
    public interface ICountryWebClient
    {
        Task<CountryModel> HandleAsync(CountryGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns an IEnumerable rather than a PagedResult, so every CountryModel comes back in
        /// one call.
        /// </summary>
        Task<IEnumerable<CountryModel>> HandleAsync(CountryGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
