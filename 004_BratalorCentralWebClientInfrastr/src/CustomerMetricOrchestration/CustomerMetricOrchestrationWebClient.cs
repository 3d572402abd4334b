/*
 * Adapts the generated CustomerMetricOrchestrationsClient to the orchestration queries and
 * commands used by this client layer. The constructor creates the inner client on the supplied
 * HttpClient and makes enums serialize by name. Each handler maps its query or command onto one
 * inner call, awaits it and returns the wrapper's Result. Any exception is rethrown as the value
 * produced by the base class's domainExceptionMapper.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Bratalor.Central.WebClient.Domain.CustomerMetricOrchestration;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Commands;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;


namespace Bratalor.Central.WebClient.Infrastructure.CustomerMetricOrchestration
{
    #pragma warning disable 1591
    public class CustomerMetricOrchestrationWebClient: BaseWebClient, ICustomerMetricOrchestrationWebClient
    {
        /// <summary>
        /// The only client in this class, created in the constructor and shared by every handler.
        /// </summary>
        private CustomerMetricOrchestrationsClient autoWebClient;

        public CustomerMetricOrchestrationWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new CustomerMetricOrchestrationsClient(httpClient);

            // Enums such as OrchestrationStatusEnum are written as names rather than numbers with
            // this converter added.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<CustomerMetricOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // IncludeHistory is passed straight through, so the caller chooses whether the
                // returned model carries its history.
                return (await autoWebClient.GetByIdAsync(query.Id, query.IncludeHistory, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<CustomerMetricOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // The Statuses list is reduced to a single query value by
                // ListToCommaSeperatedValueConverter. A null query or null PageParameters sends
                // null for every filter and paging argument.
                var result = await autoWebClient.GetAllAsync(query?.CreatedAfter, query?.CreatedBefore, ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues<OrchestrationStatusEnum>(query?.Statuses), query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
        
                // The continuation token is read from the response headers, because the body holds
                // only the items.
                return new PagedResult <CustomerMetricOrchestrationModel>{Items = result.Result, ContinuationToken = HttpHeaderReader.GetValue(result.Headers, "continuation-token") }; 
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<CustomerMetricOrchestrationModel> HandleAsync(CustomerMetricOrchestrationCommand<OrchestrationCreateRequest<CustomerMetricOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Only Request.Input goes to CreateAsync, and no identifier is sent. Other data in
                // the create request is not used here.
                return (await autoWebClient.CreateAsync((command)?.Request?.Input, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<CustomerMetricOrchestrationModel> HandleAsync(CustomerMetricOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Termination needs only the orchestration id from the Identifier. The
                // OrchestrationTerminateRequest body itself is not sent.
                return (await autoWebClient.TerminateAsync((command).Identifier.Id, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

    }
    #pragma warning restore 1591
}
