/*
 * Exposes create-with-input, terminate, get-by-id and paged-list operations for one orchestration
 * type through an inner HTTP client built over the given HttpClient. Each handler unpacks its
 * query or command, awaits the matching client method and returns the response's Result. The list
 * handler also returns the continuation token taken from the response headers. All failures,
 * including null dereferences of the incoming objects, go through the mapper inherited from
 * BaseWebClient, and its result is what callers see thrown. The constructor configures the client
 * all handlers share, so it runs first.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.WebClient.Domain.CacheOrchestration;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System.Net.Http;
using ZettaVision.CloudCore.Domain.Orchestration.Commands;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.WebClient.Infrastructure.CacheOrchestration
{
    public class CacheOrchestrationWebClient : BaseWebClient, ICacheOrchestrationWebClient
    {
        /// <summary>
        /// Created once per instance in the constructor and used by all four handlers.
        /// </summary>
        private CacheOrchestrationsClient autoWebClient;

        public CacheOrchestrationWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            this.autoWebClient = new CacheOrchestrationsClient(httpClient);
            // StringEnumConverter makes enums serialize as names rather than numbers, for both the
            // create input sent and the models received.
            this.autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }
        #region Query
        public async Task<CacheOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // query is dereferenced directly, so a null query raises inside the try and
                // reaches the mapper. ConfigureAwait(false) avoids resuming on the caller's
                // context.
                var aggregate = await this.autoWebClient
                    .GetByIdAsync(query.Id, query.IncludeHistory, cancellationToken)
                    .ConfigureAwait(false);
                return aggregate.Result;
            }
            catch (Exception exception)
            {
                // Callers see the mapper's exception, not the one thrown by the client.
                throw this.domainExceptionMapper.Map(exception);
            }
        }

        public async Task<PagedResult<CacheOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Null-conditionals mean a null query or null PageParameters sends every filter
                // and paging value as null instead of throwing.
                var aggregate = await this.autoWebClient
                    .GetAllAsync(
                        createdAfter: query?.CreatedAfter,
                        createdBefore: query?.CreatedBefore,
                        statuses: ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Statuses),
                        maxItemCount: query?.PageParameters?.MaxItemCount,
                        continuationToken: query?.PageParameters?.ContinuationToken,
                        cancellationToken)
                    .ConfigureAwait(false);

                // The continuation token comes from the "continuation-token" response header, not
                // the body. Feeding it back through PageParameters fetches the next page.
                return new PagedResult<CacheOrchestrationModel>
                {
                    Items = aggregate.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(aggregate.Headers, "continuation-token")
                };
            }
            catch (Exception exception)
            {
                throw this.domainExceptionMapper.Map(exception);
            }
        }

        #endregion
        #region Commands
        // Add
        public async Task<CacheOrchestrationModel> HandleAsync(
                CacheOrchestrationCommand<OrchestrationCreateRequest<CacheOrchestrationCreateInputModel>> command,
                CancellationToken cancellationToken = default)
        {
            try
            {
                // Only the Input of the request is sent. With the null-conditional chain, a null
                // command or Request forwards a null input rather than failing here.
                var aggregate = await this.autoWebClient.CreateAsync(command?.Request?.Input, cancellationToken).ConfigureAwait(false);
                return aggregate.Result;
            }
            catch (Exception exception)
            {
                throw this.domainExceptionMapper.Map(exception);
            }
        }

        public async Task<CacheOrchestrationModel> HandleAsync(
            CacheOrchestrationCommand<OrchestrationTerminateRequest> command,
            CancellationToken cancellationToken = default)
        {
            try
            {
                // command.Identifier.Id has no null guard, so a missing command or Identifier
                // throws inside the try and is mapped.
                var aggregate = await this.autoWebClient.TerminateAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);
                return aggregate.Result;
            }
            catch (Exception exception)
            {
                throw this.domainExceptionMapper.Map(exception);
            }
        }
        #endregion
    }
}
