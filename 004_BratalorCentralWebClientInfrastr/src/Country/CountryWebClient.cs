/*
 * Answers country queries by calling a CountriesClient over the given HttpClient and returning the
 * response's Result. Every failure is rethrown as whatever the inherited domainExceptionMapper.Map
 * returns. The constructor registers the aggregate event converter and a string enum converter on
 * the client's serializer settings before any call, so responses deserialize through them. The
 * assembly names go straight to the base constructor.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json.Converters;
using ZettaVision.CloudCore.Domain;
using Bratalor.Address.Domain.Country.Models;
using Bratalor.Address.Domain.Country.Queries;
using Bratalor.Central.WebClient.Domain.Country;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.Country
{
    public class CountryWebClient : BaseWebClient, ICountryWebClient
    {
        private CountriesClient autoWebClient;
        public CountryWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            this.autoWebClient = new CountriesClient(httpClient);
            this.autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
            this.autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        /// <summary>
        /// query must not be null here, since query.Id is read directly. The get-all handler
        /// instead accepts a null query and sends a null name.
        /// </summary>
        public async Task<CountryModel> HandleAsync(CountryGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                CountriesClient client = this.autoWebClient;
                string id = query.Id;
                var response = await client.GetByIdAsync(id, cancellationToken).ConfigureAwait(false);
                return response.Result;
            }
            catch (Exception ex)
            {
                // Anything the client throws, cancellation included, goes through Map, so callers
                // see the mapper's exception rather than the original.
                throw this.domainExceptionMapper.Map(ex);
            }
        }

        public async Task<IEnumerable<CountryModel>> HandleAsync(CountryGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                IEnumerable<CountryModel> countries = (await autoWebClient.GetAllAsync(query?.Name, cancellationToken).ConfigureAwait(false)).Result;
                return countries;
            }
            catch (Exception ex)
            {
                throw this.domainExceptionMapper.Map(ex);
            }
        }
    }
}
