/*
 * Implements the orchestration web client by forwarding each query or command to a
 * SalesforcePartnerSyncOrchestrationsClient built over the supplied HttpClient. Each HandleAsync
 * awaits one call on that client, returns the response's Result, and passes any exception through
 * domainExceptionMapper.Map before rethrowing it. The list query also flattens its status filter
 * into one value and reads the paging token back from a response header.
 */
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Central.WebClient.Domain.SalesforcePartnerSyncOrchestration;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System.Collections.Generic;
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Newtonsoft.Json.Converters;

namespace Bratalor.Central.WebClient.Infrastructure.SalesforcePartnerSyncOrchestration
{
    public class SalesforcePartnerSyncOrchestrationWebClient : BaseWebClient, ISalesforcePartnerSyncOrchestrationWebClient
    {
        /// <summary>
        /// Created once in the constructor and shared by every HandleAsync call, so its serializer
        /// settings apply to all requests.
        /// </summary>
        SalesforcePartnerSyncOrchestrationsClient autoWebClient;
        public SalesforcePartnerSyncOrchestrationWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new SalesforcePartnerSyncOrchestrationsClient(httpClient);
            // StringEnumConverter makes Newtonsoft.Json read and write enum values as their names
            // instead of numbers. It is added here so it is in place before any request is sent.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<SalesforcePartnerSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // ConfigureAwait(false) lets the rest of the method run without returning to the
                // caller's synchronization context. Every method here uses the same pattern.
                var result = await autoWebClient
                 .GetByIdAsync(query.Id, query.IncludeHistory, cancellationToken)
                 .ConfigureAwait(false);
                return result.Result;
            }
            catch (global::System.Exception ex)
            {
                // Any exception thrown inside the try is replaced by whatever the mapper returns,
                // so callers see the mapped exception rather than the original one.
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<SalesforcePartnerSyncOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // The null-conditional operators let a null query or null PageParameters send
                // nulls for every filter instead of throwing. Statuses is turned into a single
                // argument by ListToCommaSeperatedValueConverter.
                var result = await autoWebClient.GetAllAsync(query?.CreatedAfter, query?.CreatedBefore, ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Statuses),
                    query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken)
                 .ConfigureAwait(false);

                // The next page's token comes from the "continuation-token" response header, not
                // the body. Passing it back in PageParameters.ContinuationToken fetches the
                // following page.
                return new PagedResult<SalesforcePartnerSyncOrchestrationModel>()
                {
                    Items = result.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(result.Headers, "continuation-token")
                };
            }
            catch (global::System.Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<SalesforcePartnerSyncOrchestrationModel> HandleAsync(SalesforcePartnerSyncOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // CreateAsync takes only the cancellation token, so no values from the command
                // reach the request.
                var result = await autoWebClient
                 .CreateAsync(cancellationToken)
                 .ConfigureAwait(false);
                return result.Result;
            }
            catch (global::System.Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<SalesforcePartnerSyncOrchestrationModel> HandleAsync(SalesforcePartnerSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Only the identifier's Id is sent, and the model returned by the call is passed
                // back to the caller.
                var result = await autoWebClient
                 .TerminateAsync(command.Identifier.Id, cancellationToken)
                 .ConfigureAwait(false);
                return result.Result;
            }
            catch (global::System.Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }          
    }
}
