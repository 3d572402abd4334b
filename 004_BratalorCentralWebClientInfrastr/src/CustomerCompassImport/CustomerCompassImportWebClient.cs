/*
 * Wraps the HTTP client held in autoWebClient as handlers for the import queries and commands.
 * Each HandleAsync overload unpacks its query or command into plain arguments, awaits the matching
 * HTTP call and returns the Result of the response. Every call sits in a try/catch that throws
 * whatever the domainExceptionMapper inherited from BaseWebClient returns for the failure. The
 * constructor adds the JSON converters that the wrapped client uses on every body it sends and
 * reads. The list handler carries no paging state of its own: the caller passes the continuation
 * token back on each call.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Queries;
using Bratalor.Central.WebClient.Domain.CustomerCompassImport;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.CustomerCompassImport
{
    public class CustomerCompassImportWebClient : BaseWebClient, ICustomerCompassImportWebClient
    {
        /// <summary>
        /// The only field. It is built once in the constructor from the injected HttpClient and
        /// shared by every handler, so its serializer settings apply to all calls.
        /// </summary>
        private readonly CustomerCompassImportsClient autoWebClient;

        /// <summary>
        /// assemblyNames is only handed to the base constructor; nothing in this class reads it.
        /// </summary>
        public CustomerCompassImportWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
            : base(assemblyNames)
        {
            this.autoWebClient = new CustomerCompassImportsClient(httpClient);

            // Both converters go into the wrapped client's own serializer settings, so they take
            // effect on every request and response body that client handles.
            this.autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
            // StringEnumConverter makes Newtonsoft.Json write and read enum values by name rather
            // than by number.
            this.autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<CustomerCompassImportModel> HandleAsync(CustomerCompassImportGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // query is dereferenced directly for its Id. ConfigureAwait(false) lets the rest
                // of the method resume without the caller's synchronization context. Headers on
                // the response are ignored here; only Result is returned.
                var response = await this.autoWebClient.GetByIdAsync(query.Id, cancellationToken)
                                         .ConfigureAwait(false);

                return response.Result;
            }
            catch (Exception ex)
            {
                // Every exception, cancellation included, passes through the same mapping, and the
                // mapper's result is what gets thrown.
                throw this.domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<CustomerCompassImportModel>> HandleAsync(CustomerCompassImportGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // The first argument is always null. A date filter is cast to DateTimeOffset only
                // when it has a value; otherwise null is passed, so an unset ModifiedBefore sends
                // null. Status goes as its ToString form or null. Page size and continuation token
                // come from PageParameters.
                var response = await this.autoWebClient.GetAllAsync(null,
                                                         query?.CreatedOnOrAfter != null ? (DateTimeOffset)query?.CreatedOnOrAfter : null,
                                                         query?.CreatedBefore != null ? (DateTimeOffset)query?.CreatedBefore : null,
                                                         query?.ModifiedOnOrAfter != null ? (DateTimeOffset)query?.ModifiedOnOrAfter : null,
                                                         query?.ModifiedBefore != null ? (DateTimeOffset)query?.ModifiedBefore : null,
                                                         query.Status?.ToString(),
                                                         query?.CompassAccountId,
                                                         query?.SearchText,
                                                         query?.PageParameters?.MaxItemCount,
                                                         query?.PageParameters?.ContinuationToken,
                                                         cancellationToken)
                                            .ConfigureAwait(false);

                // The token for the next page is read from the continuation-token response header.
                // The caller feeds it back through PageParameters.ContinuationToken to get the
                // following page.
                return new PagedResult<CustomerCompassImportModel>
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

        public async Task<CustomerCompassImportModel> HandleAsync(CustomerCompassImportCommand<CustomerCompassImportAddRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Only the identifier's Id is sent. The command's Request is not passed, and a
                // null command or Identifier yields a null id.
                var aggregateResult = await this.autoWebClient
                                                .AddAsync(command?.Identifier?.Id, cancellationToken)
                                                .ConfigureAwait(false);

                return aggregateResult.Result;
            }
            catch (Exception ex)
            {
                throw this.domainExceptionMapper.Map(ex);
            }
        }

        public async Task<CustomerCompassImportModel> HandleAsync(CustomerCompassImportCommand<CustomerCompassImportRerunRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // The Id and ETag both come from the same Identifier and are sent together with
                // the whole Request object.
                var aggregateResult = await this.autoWebClient
                                                .RerunAsync(command.Identifier?.Id, command.Identifier?.ETag, command?.Request, cancellationToken)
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
