/*
 * Exposes the import web client interface by forwarding each query or command to the matching
 * method of the autoWebClient HTTP client. The call's Result is returned to the caller. The
 * constructor puts the aggregate event converter and StringEnumConverter into that client's
 * serializer settings, so every body it reads or writes uses them. Each HandleAsync wraps its call
 * in a try/catch and throws what the inherited domainExceptionMapper produces from the caught
 * exception. Listing is paged by a continuation token that travels in a response header and comes
 * back in the next query.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Queries;
using Bratalor.Central.WebClient.Domain.CustomerLucidImport;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.CustomerLucidImport
{
    public class CustomerLucidImportWebClient : BaseWebClient, ICustomerLucidImportWebClient
    {
        /// <summary>
        /// The single wrapped client, created once and shared by all four handlers.
        /// </summary>
        private readonly CustomerLucidImportsClient autoWebClient;

        /// <summary>
        /// assemblyNames is passed straight to the base class and not used elsewhere here.
        /// </summary>
        public CustomerLucidImportWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
            : base(assemblyNames)
        {
            this.autoWebClient = new CustomerLucidImportsClient(httpClient);

            // The converters must be in place before the first request, since the wrapped client
            // reads these settings for every call it makes.
            this.autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
            this.autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<CustomerLucidImportModel> HandleAsync(CustomerLucidImportGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // The Id is read without a null check on query. The response's headers are
                // discarded, and only Result is returned.
                var response = await this.autoWebClient.GetByIdAsync(query.Id, cancellationToken)
                                         .ConfigureAwait(false);

                return response.Result;
            }
            catch (Exception ex)
            {
                // All failures, cancellation included, surface only as the exception returned by
                // the mapper.
                throw this.domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<CustomerLucidImportModel>> HandleAsync(CustomerLucidImportGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // The first argument is always null. A date filter is sent as a DateTimeOffset
                // when set and as null otherwise, so a query with only CreatedBefore set passes
                // null for the other three dates. Status is sent as its ToString text or null.
                var response = await this.autoWebClient.GetAllAsync(null,
                                                         query?.CreatedOnOrAfter != null ? (DateTimeOffset)query?.CreatedOnOrAfter : null,
                                                         query?.CreatedBefore != null ? (DateTimeOffset)query?.CreatedBefore : null,
                                                         query?.ModifiedOnOrAfter != null ? (DateTimeOffset)query?.ModifiedOnOrAfter : null,
                                                         query?.ModifiedBefore != null ? (DateTimeOffset)query?.ModifiedBefore : null,
                                                         query.Status?.ToString(),
                                                         query?.LucidAccountId,
                                                         query?.SearchText,
                                                         query?.PageParameters?.MaxItemCount,
                                                         query?.PageParameters?.ContinuationToken,
                                                         cancellationToken)
                                            .ConfigureAwait(false);

                // The page's items come from the body and the next token from the
                // continuation-token header. The caller must return that token in
                // PageParameters.ContinuationToken to read further.
                return new PagedResult<CustomerLucidImportModel>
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

        public async Task<CustomerLucidImportModel> HandleAsync(CustomerLucidImportCommand<CustomerLucidImportAddRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Add sends nothing but the identifier's Id, which is null if command or
                // Identifier is null.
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

        public async Task<CustomerLucidImportModel> HandleAsync(CustomerLucidImportCommand<CustomerLucidImportRerunRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Id and ETag are taken from the Identifier, and the full Request object goes with
                // them in one call.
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
