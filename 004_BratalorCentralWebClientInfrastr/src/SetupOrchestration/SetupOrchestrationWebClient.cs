/*
 * Adapts setup orchestration queries and commands to an inner HTTP client: lookup by id with
 * optional history, a filtered paged listing, termination, and creation. Each HandleAsync overload
 * passes its fields and the caller's cancellation token to the inner client and awaits without
 * resuming on the caller's context. It then returns the deserialized Result. The listing also
 * returns the continuation token found in the response headers, which callers pass back through
 * PageParameters to fetch the next page. Every exception, including cancellation and null
 * dereferences inside the try, is swapped for whatever the inherited domain exception mapper
 * returns.
 */
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Exceptions;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Models;
using Bratalor.Central.WebClient.Domain;
using Bratalor.Central.WebClient.Domain.SetupOrchestration;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.WebClient.Infrastructure.SetupOrchestration
{
    public class SetupOrchestrationWebClient : BaseWebClient, ISetupOrchestrationWebClient
    {
        /// <summary>
        /// One inner client, created in the constructor from the injected HttpClient and used by
        /// all four overloads.
        /// </summary>
        private SetupOrchestrationsClient autoWebClient;

        public SetupOrchestrationWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new SetupOrchestrationsClient(httpClient);
            // With this converter, enum values are serialized by name rather than by integer.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<SetupOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // The query is dereferenced without a null check; a null query fails inside the
                // try and is mapped.
                var result = await this.autoWebClient.GetByIdAsync(query.Id, query.IncludeHistory, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
        public async Task<PagedResult<SetupOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Null-conditional reads let a null query or null paging section send nulls for
                // every argument. The status list is turned into one comma-separated argument by
                // the converter.
                var result = await this.autoWebClient.GetAllAsync(query?.CreatedAfter, query?.CreatedBefore, ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Statuses), query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
                // The next-page token comes from the continuation-token response header, not from
                // the body.
                return new PagedResult<SetupOrchestrationModel>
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
        public async Task<SetupOrchestrationModel> HandleAsync(SetupOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // The command and its identifier must be non-null; otherwise the null reference
                // raised here is mapped like a service error.
                var result = await this.autoWebClient.TerminateAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
        public async Task<SetupOrchestrationModel> HandleAsync(SetupOrchestrationCommand<OrchestrationCreateRequest<SetupOrchestrationInputModel>> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // The command, request and input chain is dereferenced directly, so a null
                // anywhere throws and is mapped instead of sending a null body.
                var result = await this.autoWebClient.CreateAsync(command.Request.Input, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception e)
            {
                throw this.domainExceptionMapper.Map(e);
            }
        }
    }
}
