/*
 * Exposes the generated CustomerMetricSyncOrchestrationsClient through the sync orchestration
 * query and command handlers. Construction wires the inner client to the supplied HttpClient and
 * makes enums serialize as names. Each handler forwards its arguments to one inner call, awaits it
 * with ConfigureAwait(false) and returns the wrapper's Result, with paging tokens taken from
 * response headers. Every failure is passed through domainExceptionMapper from the base class
 * before being thrown.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Bratalor.Central.WebClient.Domain.CustomerMetricSyncOrchestration;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Commands;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Models;
using Bratalor.Central.WebClient.Infrastructure.Common;


namespace Bratalor.Central.WebClient.Infrastructure.CustomerMetricSyncOrchestration
{
    #pragma warning disable 1591
    public class CustomerMetricSyncOrchestrationWebClient: BaseWebClient, ICustomerMetricSyncOrchestrationWebClient
    {
        /// <summary>
        /// Created once in the constructor and used by all four handlers.
        /// </summary>
        private CustomerMetricSyncOrchestrationsClient autoWebClient;

        public CustomerMetricSyncOrchestrationWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new CustomerMetricSyncOrchestrationsClient(httpClient);

            // Enum values, including the status filter type, are serialized as names rather than
            // integers.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<CustomerMetricSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // ConfigureAwait(false) lets the rest of the method run without returning to the
                // caller's synchronization context.
                return (await autoWebClient.GetByIdAsync(query.Id, query.IncludeHistory, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<CustomerMetricSyncOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Statuses are collapsed into one value by ListToCommaSeperatedValueConverter.
                // Each argument uses ?., so a missing query or PageParameters becomes null
                // arguments rather than an exception.
                var result = await autoWebClient.GetAllAsync(query?.CreatedAfter, query?.CreatedBefore, ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues<OrchestrationStatusEnum>(query?.Statuses), query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
        
                // The items come from the body and the next-page token from the
                // "continuation-token" response header. The two are combined into one PagedResult.
                return new PagedResult <CustomerMetricSyncOrchestrationModel>{Items = result.Result, ContinuationToken = HttpHeaderReader.GetValue(result.Headers, "continuation-token") }; 
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<CustomerMetricSyncOrchestrationModel> HandleAsync(CustomerMetricSyncOrchestrationCommand<OrchestrationCreateRequest<CustomerMetricSyncOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Only the Input of the create request is sent to CreateAsync.
                return (await autoWebClient.CreateAsync((command)?.Request?.Input, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<CustomerMetricSyncOrchestrationModel> HandleAsync(CustomerMetricSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Termination sends only the id taken from the command's Identifier.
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
