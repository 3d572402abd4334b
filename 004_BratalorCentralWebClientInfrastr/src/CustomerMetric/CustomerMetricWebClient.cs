/*
 * Wraps the generated CustomerMetricsClient so callers send domain queries and commands instead of
 * building HTTP calls. The constructor builds the inner client on the given HttpClient and adds a
 * converter so enums are sent as their names. Each HandleAsync unpacks its query or command into
 * the inner call's arguments, awaits the call and returns the Result of the response wrapper. The
 * list handler also reads a paging token from a response header. Any exception inside a handler is
 * passed to domainExceptionMapper from the base class, and whatever Map returns is thrown in its
 * place.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Bratalor.Central.WebClient.Domain.CustomerMetric;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Commands;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;


namespace Bratalor.Central.WebClient.Infrastructure.CustomerMetric
{
    #pragma warning disable 1591
    public class CustomerMetricWebClient: BaseWebClient, ICustomerMetricWebClient
    {
        /// <summary>
        /// Set once in the constructor; every handler goes through this generated client, so all
        /// calls share its HttpClient and serializer settings.
        /// </summary>
        private CustomerMetricsClient autoWebClient;

        public CustomerMetricWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new CustomerMetricsClient(httpClient);

            // Without StringEnumConverter, Newtonsoft writes enums as integers, so enum fields
            // would go out as numbers rather than names.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<CustomerMetricModel> HandleAsync(CustomerMetricGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // The awaited value is the generated response wrapper, not a Task, so .Result here
                // is its deserialized body. A null query throws inside the try and is mapped like
                // any other failure.
                return (await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                // The catch takes every exception type, including cancellation from
                // cancellationToken, so callers only see what the mapper returns.
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<CustomerMetricModel>> HandleAsync(CustomerMetricGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Every argument uses ?. so a null query or null PageParameters sends null filters
                // and default paging rather than throwing. The Ids list is turned into a single
                // value by ListToCommaSeperatedValueConverter before it goes out.
                var result = await autoWebClient.GetAllAsync(query?.CreatedOnOrAfter, query?.CreatedBefore, query?.ModifiedOnOrAfter, query?.ModifiedBefore, ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues<string>(query?.Ids), query?.Paged, query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
        
                // The next-page token comes back in the response headers, not the body, so it is
                // read under the "continuation-token" name. A caller can send it back as
                // PageParameters.ContinuationToken to request the following page.
                return new PagedResult <CustomerMetricModel>{Items = result.Result, ContinuationToken = HttpHeaderReader.GetValue(result.Headers, "continuation-token") }; 
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<CustomerMetricModel> HandleAsync(CustomerMetricCommand<CustomerMetricAddRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // The metric id comes from the command's Identifier and the Request object goes
                // out as the body. ChangeProMetrics, ChangeCompass2Metrics and ChangeLucidMetrics
                // below follow the same pattern.
                return (await autoWebClient.AddAsync((command)?.Identifier?.Id, (command).Request, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<CustomerMetricModel> HandleAsync(CustomerMetricCommand<CustomerMetricChangeProMetricsRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                return (await autoWebClient.ChangeProMetricsAsync((command)?.Identifier?.Id, (command).Request, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<CustomerMetricModel> HandleAsync(CustomerMetricCommand<CustomerMetricChangeCompass2MetricsRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                return (await autoWebClient.ChangeCompass2MetricsAsync((command)?.Identifier?.Id, (command).Request, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<CustomerMetricModel> HandleAsync(CustomerMetricCommand<CustomerMetricChangeLucidMetricsRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                return (await autoWebClient.ChangeLucidMetricsAsync((command)?.Identifier?.Id, (command).Request, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

    }
    #pragma warning restore 1591
}
