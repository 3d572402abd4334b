/*
 * Wraps the autoWebClient HTTP client as handlers for the import orchestration queries and
 * commands: lookup by id, paged listing, create and terminate. Each handler turns its query or
 * command into arguments, awaits the call and returns the response's Result. Failures are caught
 * and rethrown through the base class's domainExceptionMapper. The constructor registers
 * StringEnumConverter on the wrapped client before any call can run. That is the only converter
 * added here, so enums travel by name in every body.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Models;
using Bratalor.Central.WebClient.Domain.CustomerImportOrchestration;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.CustomerImportOrchestration
{
    public class CustomerImportOrchestrationWebClient : BaseWebClient, ICustomerImportOrchestrationWebClient
    {
        /// <summary>
        /// Created in the constructor and reused by every handler. It owns the serializer settings
        /// that the converter is added to.
        /// </summary>
        private readonly CustomerImportOrchestrationsClient autoWebClient;

        /// <summary>
        /// assemblyNames goes only to BaseWebClient.
        /// </summary>
        public CustomerImportOrchestrationWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
            : base(assemblyNames)
        {
            this.autoWebClient = new CustomerImportOrchestrationsClient(httpClient);

            this.autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<CustomerImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // IncludeHistory is forwarded unchanged next to the Id, so the caller decides
                // whether history comes back. query must not be null here.
                var response = await this.autoWebClient.GetByIdAsync(query.Id, query.IncludeHistory, cancellationToken)
                                         .ConfigureAwait(false);

                return response.Result;
            }
            catch (Exception ex)
            {
                throw this.domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<CustomerImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // CreatedAfter and CreatedBefore are cast to DateTimeOffset only when set;
                // otherwise null is passed. The Statuses list is collapsed into a single argument
                // by ListToCommaSeperatedValueConverter before the call.
                var response = await this.autoWebClient.GetAllAsync(query?.CreatedAfter != null ? (DateTimeOffset)query?.CreatedAfter : null,
                                                                    query?.CreatedBefore != null ? (DateTimeOffset)query?.CreatedBefore : null,
                                                                    ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Statuses),
                                                                    query?.PageParameters?.MaxItemCount,
                                                                    query?.PageParameters?.ContinuationToken,
                                                                    cancellationToken)
                                            .ConfigureAwait(false);

                // Items come from the body, and the next page's token from the continuation-token
                // header. Passing that token back in PageParameters continues the listing.
                return new PagedResult<CustomerImportOrchestrationModel>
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

        public async Task<CustomerImportOrchestrationModel> HandleAsync(CustomerImportOrchestrationCommand<OrchestrationCreateRequest<CustomerImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Only Request.Input is sent. Any null along command, Request or Input passes null
                // as the input.
                var aggregateResult = await this.autoWebClient
                                                .CreateAsync(command?.Request?.Input, cancellationToken)
                                                .ConfigureAwait(false);

                return aggregateResult.Result;
            }
            catch (Exception ex)
            {
                throw this.domainExceptionMapper.Map(ex);
            }
        }

        public async Task<CustomerImportOrchestrationModel> HandleAsync(CustomerImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Terminate needs only the Identifier's Id. Here command and Identifier are read
                // without null checks.
                var aggregateResult = await this.autoWebClient
                                                .TerminateAsync(command.Identifier.Id, cancellationToken)
                                                .ConfigureAwait(false);

                return aggregateResult.Result;
            }
            catch (Exception ex)
            {
                throw this.domainExceptionMapper.Map(ex);
            }
        }
    }
}
