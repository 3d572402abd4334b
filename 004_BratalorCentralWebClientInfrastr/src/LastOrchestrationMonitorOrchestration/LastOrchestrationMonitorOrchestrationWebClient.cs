/*
 * Drives orchestrations that monitor last orchestrations over HTTP: it looks one up by id, lists
 * them a page at a time, starts a new one without input, and terminates one by id. Every handler
 * forwards to a single inner client built from the injected HttpClient and returns that call's
 * Result. The list handler also pulls the paging token out of a response header. Any exception,
 * cancellation included, leaves as whatever the base class's domainExceptionMapper maps it to. The
 * class also implements the generic IOrchestrationQueryHandler for this model, so it can be used
 * wherever that handler is expected.
 */
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Queries;
using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;
using Bratalor.Central.WebClient.Domain.LastOrchestrationMonitorOrchestration;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.WebClient.Infrastructure.LastOrchestrationMonitorOrchestration
{
    public class LastOrchestrationMonitorOrchestrationWebClient : BaseWebClient, ILastOrchestrationMonitorOrchestrationWebClient, ILastOrchestrationMonitorOrchestrationQueryHandler, IOrchestrationQueryHandler<LastOrchestrationMonitorOrchestrationModel>
    {
        /// <summary>
        /// Built once in the constructor; all four handlers share it.
        /// </summary>
        private LastOrchestrationMonitorOrchestrationsClient autoWebClient;

        public LastOrchestrationMonitorOrchestrationWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            this.autoWebClient = new LastOrchestrationMonitorOrchestrationsClient(httpClient);
            // StringEnumConverter makes enum values cross the wire as names, not integers.
            this.autoWebClient.JsonSerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
        }

        public async Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Id and IncludeHistory are read directly, so query must be non-null; a null one
                // throws inside the try and is mapped.
                var response = await this.autoWebClient.GetByIdAsync(query.Id, query.IncludeHistory, cancellationToken).ConfigureAwait(false);

                return response.Result;
            }
            catch (Exception ex)
            {
                throw this.domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<LastOrchestrationMonitorOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // A null query or null PageParameters sends every filter as null. Statuses are
                // flattened into one comma-separated value.
                var response = await this.autoWebClient.GetAllAsync(
                    createdAfter: query?.CreatedAfter,
                    createdBefore: query?.CreatedBefore,
                    statuses: ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Statuses),
					maxItemCount: query?.PageParameters?.MaxItemCount,
                    continuationToken: query?.PageParameters?.ContinuationToken,
                    cancellationToken
				).ConfigureAwait(false);

                // The continuation-token header carries the token for the next page; callers
                // resend it through PageParameters.ContinuationToken to continue.
                return new PagedResult<LastOrchestrationMonitorOrchestrationModel>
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

        public async Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Nothing in the command is used here: only the cancellation token reaches the
                // client, and no input body is sent.
                var response = await this.autoWebClient.CreateAsync(cancellationToken).ConfigureAwait(false);

                return response.Result;
            }
            catch (Exception ex)
            {
                throw this.domainExceptionMapper.Map(ex);
            }
        }

        public async Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // command and its Identifier must be non-null, and only Id is sent.
                var response = await this.autoWebClient.TerminateAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);

                return response.Result;
            }
            catch (Exception ex)
            {
                throw this.domainExceptionMapper.Map(ex);
            }
        }
    }
}
