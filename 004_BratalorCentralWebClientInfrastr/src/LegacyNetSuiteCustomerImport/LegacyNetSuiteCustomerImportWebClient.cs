/*
 * Queries legacy NetSuite customer imports on a remote HTTP API, either fetching one by id or
 * filtering and paging through many. Both handlers call a single inner client made from the
 * injected HttpClient and return the response Result. The list handler also takes the next-page
 * token from a response header. Any failure is rethrown as produced by the base class's
 * domainExceptionMapper.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Queries;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;
using Bratalor.Central.WebClient.Domain.LegacyNetSuiteCustomerImport;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Bratalor.Central.WebClient.Infrastructure.LegacyNetSuiteCustomerImport
{
    public class LegacyNetSuiteCustomerImportWebClient : BaseWebClient, ILegacyNetSuiteCustomerImportWebClient
    {
        private LegacyNetSuiteCustomerImportsClient autoWebClient;

        public LegacyNetSuiteCustomerImportWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            this.autoWebClient = new LegacyNetSuiteCustomerImportsClient(httpClient);
			// Added ahead of StringEnumConverter. Newtonsoft consults converters in list order, so
			// for any type both could convert, this one is used.
			this.autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
			this.autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
		}

		public async Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // query must be non-null, because Id is read directly.
                var response = await this.autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false);

                return response.Result;
            }
            catch (Exception ex)
            {
                throw this.domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<LegacyNetSuiteCustomerImportModel>> HandleAsync(LegacyNetSuiteCustomerImportGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Most filters use ?., so they go out as null when absent. Status, however, is
                // read from query directly, so query itself must not be null here. Status is sent
                // as its ToString() text, and Ids are joined into one comma-separated value.
                var response = await this.autoWebClient.GetAllAsync(
                    chargifyCustomerId: query?.ChargifyCustomerId,
                    createdOnOrAfter: query?.CreatedOnOrAfter,
                    createdBefore: query?.CreatedBefore,
                    modifiedOnOrAfter: query?.ModifiedOnOrAfter,
                    modifiedBefore: query?.ModifiedBefore,
                    status : query.Status?.ToString(),
                    searchText: query?.SearchText,
                    hasActiveLicenses: query?.HasActiveLicenses,
					ids: ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Ids),
					maxItemCount: query?.PageParameters?.MaxItemCount,
                    continuationToken: query?.PageParameters?.ContinuationToken,
                    cancellationToken
				).ConfigureAwait(false);

                // The token for the next page is read from the continuation-token header, and
                // callers pass it back through PageParameters to continue.
                return new PagedResult<LegacyNetSuiteCustomerImportModel>
                {
                    Items = response.Result,
					ContinuationToken = HttpHeaderReader.GetValue(response.Headers, "continuation-token")
				};
            }
            catch (Exception ex)
            {
                throw this.domainExceptionMapper.Map(ex);
            }
        }
    }
}
