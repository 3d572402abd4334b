/*
 * Exposes create, terminate, get-by-id and paged-list operations for one orchestration type by
 * forwarding each call to an inner HTTP client. That client is built over the supplied HttpClient.
 * Every handler follows the same path: read the query or command, await the matching client call
 * and return the response's Result. The list handler also lifts a continuation token out of the
 * response headers. Any exception on the way, including a null reference from a missing query or
 * command, is passed to the mapper inherited from BaseWebClient, and whatever it returns is
 * thrown. The constructor creates and configures the shared client, so it must finish before any
 * handler runs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.WebClient.Domain.Auth0EmailSyncOrchestration;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System.Net.Http;
using ZettaVision.CloudCore.Domain.Orchestration.Commands;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.WebClient.Infrastructure.Auth0EmailSyncOrchestration
{
    public class Auth0EmailSyncOrchestrationWebClient : BaseWebClient, IAuth0EmailSyncOrchestrationWebClient
    {
        /// <summary>
        /// Single inner client shared by every handler. It is assigned once in the constructor and
        /// reused for all later calls.
        /// </summary>
        private Auth0EmailSyncOrchestrationsClient autoWebClient;

        public Auth0EmailSyncOrchestrationWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            this.autoWebClient = new Auth0EmailSyncOrchestrationsClient(httpClient);
            // Makes enum values in request and response JSON travel as their names instead of
            // Newtonsoft's default integers, so both sides agree on the textual form.
            this.autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }
        #region Query
        public async Task<Auth0EmailSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // A null query throws on query.Id inside the try, so it surfaces through the
                // mapper like a failed request. ConfigureAwait(false) lets the rest of the method
                // run without the caller's synchronization context, which avoids deadlocks when a
                // caller blocks on the task.
                var aggregate = await this.autoWebClient
                    .GetByIdAsync(query.Id, query.IncludeHistory, cancellationToken)
                    .ConfigureAwait(false);
                return aggregate.Result;
            }
            catch (Exception exception)
            {
                // The caller receives whatever exception the mapper produces rather than the raw
                // client exception.
                throw this.domainExceptionMapper.Map(exception);
            }
        }

        public async Task<PagedResult<Auth0EmailSyncOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Every filter is read through null-conditionals. A null query or null
                // PageParameters therefore sends null filters and paging values instead of
                // failing.
                var aggregate = await this.autoWebClient
                    .GetAllAsync(
                        createdAfter: query?.CreatedAfter,
                        createdBefore: query?.CreatedBefore,
                        statuses: ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Statuses),
                        maxItemCount: query?.PageParameters?.MaxItemCount,
                        continuationToken: query?.PageParameters?.ContinuationToken,
                        cancellationToken)
                    .ConfigureAwait(false);

                // The "continuation-token" response header becomes the page's ContinuationToken.
                // Passing it back in PageParameters.ContinuationToken requests the following page.
                return new PagedResult<Auth0EmailSyncOrchestrationModel>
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
        public async Task<Auth0EmailSyncOrchestrationModel> HandleAsync(
                Auth0EmailSyncOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command,
                CancellationToken cancellationToken = default)
        {
            try
            {
                // Only the cancellation token reaches CreateAsync; nothing is read from the
                // command.
                var aggregate = await this.autoWebClient.CreateAsync(cancellationToken).ConfigureAwait(false);
                return aggregate.Result;
            }
            catch (Exception exception)
            {
                throw this.domainExceptionMapper.Map(exception);
            }
        }

        public async Task<Auth0EmailSyncOrchestrationModel> HandleAsync(
            Auth0EmailSyncOrchestrationCommand<OrchestrationTerminateRequest> command,
            CancellationToken cancellationToken = default)
        {
            try
            {
                // Here command and Identifier are dereferenced without null-conditionals. A null
                // for either throws inside the try and is then mapped.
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
