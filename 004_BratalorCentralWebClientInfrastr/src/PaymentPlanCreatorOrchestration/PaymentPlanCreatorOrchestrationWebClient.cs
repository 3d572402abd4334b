/*
 * Starts, reads, lists and terminates payment plan creator orchestrations by forwarding
 * orchestration queries and commands to a PaymentPlanCreatorOrchestrationsClient built over the
 * supplied HttpClient. Each HandleAsync awaits one client call and returns the response's Result.
 * A failure of any kind is passed to the inherited domainExceptionMapper, and the exception it
 * returns is thrown instead. Listing adds a continuation token from the response headers so the
 * caller can page through the results.
 */
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Models;
using Bratalor.Central.WebClient.Domain.PaymentPlanCreatorOrchestration;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.WebClient.Infrastructure.PaymentPlanCreatorOrchestration
{
    public class PaymentPlanCreatorOrchestrationWebClient : BaseWebClient, IPaymentPlanCreatorOrchestrationWebClient
    {
        /// <summary>
        /// Built once in the constructor and reused by every call.
        /// </summary>
        private PaymentPlanCreatorOrchestrationsClient autoWebClient;

        public PaymentPlanCreatorOrchestrationWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new PaymentPlanCreatorOrchestrationsClient(httpClient);
            // Enum values are written and read as names, matching the other web clients in this
            // document.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<PaymentPlanCreatorOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // IncludeHistory is forwarded as is, so the caller decides whether the
                // orchestration's history comes back with it.
                var response = await autoWebClient.GetByIdAsync(query.Id, query.IncludeHistory, cancellationToken).ConfigureAwait(false);
                return response.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<PaymentPlanCreatorOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Arguments are passed by position here, so their order must match the client
                // method's parameters: the creation time window, then statuses, page size and
                // continuation token. Statuses go through ListToCommaSeperatedValueConverter to
                // become one argument.
                var response = await autoWebClient.GetAllAsync(query?.CreatedAfter, query?.CreatedBefore, ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Statuses), query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
                // The token from the "continuation-token" header goes back to the caller, who
                // supplies it in the next query's PageParameters to get the following page.
                return new PagedResult<PaymentPlanCreatorOrchestrationModel>
                {
                    Items = response.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(response.Headers, "continuation-token")
                };
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PaymentPlanCreatorOrchestrationModel> HandleAsync(PaymentPlanCreatorOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationCreateRequest<PaymentPlanCreatorOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Only the Input of the create request is sent. The command's Identifier is not
                // used, so the id of the new orchestration is known only from the returned model.
                var response = await autoWebClient.CreateAsync(input: command.Request.Input, cancellationToken).ConfigureAwait(false);
                return response.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PaymentPlanCreatorOrchestrationModel> HandleAsync(PaymentPlanCreatorOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Terminate sends just the orchestration id from the Identifier; the request
                // object carries nothing that is forwarded.
                var response = await autoWebClient.TerminateAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);
                return response.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
    }
}
