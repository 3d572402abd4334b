/*
 * Maps invoice NetSuite import queries and commands onto the generated
 * InvoiceNetSuiteImportsClient. Each HandleAsync overload extracts ids, ETags, filters or request
 * bodies, awaits the client call and returns its Result. The list query wraps the body and the
 * continuation-token header in a PagedResult for paging. Add sends only an Id, while Rerun and
 * MarkCompleted also forward the identifier's ETag and the request object. Exceptions of any kind
 * are rethrown as the value domainExceptionMapper returns.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries;
using Bratalor.Central.WebClient.Domain.InvoiceNetSuiteImport;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.InvoiceNetSuiteImport
{
    public class InvoiceNetSuiteImportWebClient : BaseWebClient, IInvoiceNetSuiteImportWebClient
    {
        private InvoiceNetSuiteImportsClient autoWebClient;
        
        public InvoiceNetSuiteImportWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
            : base(assemblyNames)
        {
            autoWebClient = new InvoiceNetSuiteImportsClient(httpClient);
            // Newtonsoft consults converters in the order they are added, so
            // AggregateEventModelJsonConverter gets the first chance at any type it claims before
            // StringEnumConverter, which turns enums into their names.
            autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        /// <summary>
        /// query is read without ?., so a null query fails inside the try and its exception is
        /// mapped.
        /// </summary>
        public async Task<InvoiceNetSuiteImportModel> HandleAsync(InvoiceNetSuiteImportGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                var autoResponse = await autoWebClient.GetByIdAsync(
                    query.Id,
                    cancellationToken: cancellationToken
                ).ConfigureAwait(false);

                return autoResponse.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<InvoiceNetSuiteImportModel>> HandleAsync(InvoiceNetSuiteImportGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Status is read directly from query, so query must be non-null here; a null
                // Status is sent as null and a set one as its ToString text.
                var autoResponse = await autoWebClient.GetAllAsync(
                    query?.NetSuiteInvoiceId,
                    query?.CreatedOnOrAfter,
                    query?.CreatedBefore,
                    query?.ModifiedOnOrAfter,
                    query?.ModifiedBefore,
                    query.Status?.ToString(),
                    query?.SearchText,
                    query?.PageParameters?.MaxItemCount,
                    query?.PageParameters?.ContinuationToken,
                    cancellationToken: cancellationToken
                ).ConfigureAwait(false);

                // This has the same paging shape as the other list calls: the body becomes Items
                // and the continuation-token header becomes the token for the next request.
                return new PagedResult<InvoiceNetSuiteImportModel>
                {
                    Items = autoResponse.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(autoResponse.Headers, "continuation-token")
                };
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<InvoiceNetSuiteImportModel> HandleAsync(InvoiceNetSuiteImportCommand<InvoiceNetSuiteImportAddRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Only the identifier's Id is sent. The request type parameter selects this
                // overload, but its contents are not forwarded, and a null command or Identifier
                // sends a null Id.
                var autoResponse = await autoWebClient.AddAsync(
                    command?.Identifier?.Id,
                    cancellationToken: cancellationToken
                ).ConfigureAwait(false);

                return autoResponse.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<InvoiceNetSuiteImportModel> HandleAsync(InvoiceNetSuiteImportCommand<InvoiceNetSuiteImportRerunRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // The identifier's Id and ETag travel with the request body; the command itself
                // must be non-null because Identifier is read without ?.
                var autoResponse = await autoWebClient.RerunAsync(
                    command.Identifier?.Id,
                    command.Identifier?.ETag,
                    command?.Request, cancellationToken: cancellationToken
                ).ConfigureAwait(false);

                return autoResponse.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<InvoiceNetSuiteImportModel> HandleAsync(InvoiceNetSuiteImportCommand<InvoiceNetSuiteImportCompletedForUserRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // This uses the same argument shape as the rerun call, sending Id, ETag and the
                // completion request to MarkCompletedAsync.
                var autoResponse = await autoWebClient.MarkCompletedAsync(
                    command.Identifier?.Id,
                    command.Identifier?.ETag,
                    command?.Request, cancellationToken: cancellationToken
                ).ConfigureAwait(false);

                return autoResponse.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
    }
}
