/*
 * Adapts scan-count orchestration queries and commands to calls on an inner HTTP client, with one
 * HandleAsync overload per query or command type. Each overload passes on the fields it needs plus
 * the cancellation token, awaits without resuming on the caller's synchronization context, and
 * returns the response's Result. The paged listing also reads a continuation token from the
 * response headers. Every exception, cancellation included, is caught and replaced by whatever the
 * inherited domain exception mapper returns, so callers see mapped exceptions rather than
 * transport errors.
 */
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Exceptions;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models;
using Bratalor.Central.WebClient.Domain;
using Bratalor.Central.WebClient.Domain.ScanCountOrchestration;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.WebClient.Infrastructure.ScanCountOrchestration
{
    public class ScanCountOrchestrationWebClient : BaseWebClient, IScanCountOrchestrationWebClient
    {
        /// <summary>
        /// Built once in the constructor from the injected HttpClient and shared by every overload,
        /// so its serializer settings apply to every call.
        /// </summary>
        private ScanCountOrchestrationsClient autoWebClient;

        public ScanCountOrchestrationWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new ScanCountOrchestrationsClient(httpClient);
            // With the string enum converter registered, enum values are serialized as their names
            // instead of their integer values.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<ScanCountOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // The query is dereferenced without a null check, so a null query throws inside
                // the try and is mapped like any service error.
                var result = await this.autoWebClient.GetByIdAsync(query.Id, query.IncludeHistory, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
        public async Task<PagedResult<ScanCountOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Every argument is read with null-conditional access, so a null query or null
                // PageParameters sends null for each filter and paging value instead of throwing.
                // The status list goes through the comma-separated converter so it is sent as a
                // single argument.
                var result = await this.autoWebClient.GetAllAsync(query?.CreatedAfter, query?.CreatedBefore, ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Statuses), query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
                // The next-page token comes back in the continuation-token response header, not
                // the body. Passing it back as PageParameters.ContinuationToken on the next query
                // continues the listing.
                return new PagedResult<ScanCountOrchestrationModel>
                {
                    Items = result.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(result.Headers, "continuation-token"),
                };
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
        public async Task<ScanCountOrchestrationModel> HandleAsync(ScanCountOrchestrationCommand<OrchestrationCreateRequest<ScanCountOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // A null command or request gives CreateAsync a null input here instead of an
                // exception, unlike the terminate overload below.
                var result = await this.autoWebClient.CreateAsync(command?.Request?.Input, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
        public async Task<ScanCountOrchestrationModel> HandleAsync(ScanCountOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Identifier is dereferenced directly, so a missing identifier fails inside the
                // try and reaches the mapper.
                var result = await this.autoWebClient.TerminateAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
    }
}
