/*
 * Adapts the payment plan processor orchestration service to the domain's query and command
 * handlers. Each HandleAsync overload unpacks its query or command into arguments for the wrapped
 * PaymentPlanProcessorOrchestrationsClient, awaits the call and returns the response body. For the
 * list query, the body is paired with a continuation token read from the response headers to form
 * a PagedResult. Every overload sends any exception, cancellation included, through the inherited
 * domainExceptionMapper and throws what it returns.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Models;
using Bratalor.Central.WebClient.Domain.PaymentPlanProcessorOrchestration;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.WebClient.Infrastructure.PaymentPlanProcessorOrchestration
{
    /// <seealso cref="IPaymentPlanProcessorOrchestrationWebClient" />
    public class PaymentPlanProcessorOrchestrationWebClient : BaseWebClient, IPaymentPlanProcessorOrchestrationWebClient
    {
        /// <summary>
        /// Built once in the constructor and shared by every handler, so the JSON settings
        /// configured there apply to all requests and responses.
        /// </summary>
        private PaymentPlanProcessorOrchestrationsClient autoWebClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentPlanProcessorOrchestrationWebClient"/> class.
        /// </summary>
        /// <param name="httpClient">The HTTP client.</param>
        /// <param name="assemblyNames">The assembly names.</param>
        public PaymentPlanProcessorOrchestrationWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
            : base(assemblyNames)
        {
            // The HttpClient is passed in and is not disposed here, so its lifetime stays with the
            // caller.
            autoWebClient = new PaymentPlanProcessorOrchestrationsClient(httpClient);
            // StringEnumConverter makes enum values such as orchestration statuses serialize and
            // deserialize by name rather than by number; without it they would travel as integers.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<PaymentPlanProcessorOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // IncludeHistory is forwarded with the id. The query is dereferenced without a
                // null check, so a null query throws inside the try and goes through the mapper
                // like any service error.
                var dataResponse = await autoWebClient.GetByIdAsync(query.Id, query.IncludeHistory, cancellationToken).ConfigureAwait(false);
                return dataResponse.Result;
            }
            catch (Exception exception)
            {
                // Callers receive the exception Map returns in place of the one caught.
                throw domainExceptionMapper.Map(exception);
            }
        }

        public async Task<PagedResult<PaymentPlanProcessorOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Null-conditional reads let a null query through: every filter and paging
                // argument below is then passed as null instead of throwing.
                DateTimeOffset? createdAfter = query?.CreatedAfter;
                DateTimeOffset? createdBefore = query?.CreatedBefore;

                // The Statuses list is handed to ListToCommaSeperatedValueConverter so it is sent
                // as a single value.
                var dataResponse = await autoWebClient.GetAllAsync(
                    createdAfter,
                    createdBefore,
                    ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues<OrchestrationStatusEnum>(query?.Statuses),
                    query?.PageParameters?.MaxItemCount,
                    query?.PageParameters?.ContinuationToken,
                    cancellationToken).ConfigureAwait(false);

                // Items come from the response body, while the token comes from the
                // 'continuation-token' response header. A caller can pass that token back through
                // PageParameters.ContinuationToken to ask for the following page.
                return new PagedResult<PaymentPlanProcessorOrchestrationModel>
                {
                    Items = dataResponse.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(dataResponse.Headers, "continuation-token")
                };
            }
            catch (Exception exception)
            {
                throw domainExceptionMapper.Map(exception);
            }
        }

        public async Task<PaymentPlanProcessorOrchestrationModel> HandleAsync(PaymentPlanProcessorOrchestrationCommand<OrchestrationCreateRequest<PaymentPlanProcessorOrchestrationInputModel>> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Only Input is taken from the create request and sent; other members of the
                // request object are not forwarded.
                var dataResponse = await autoWebClient.CreateAsync(command.Request.Input, cancellationToken).ConfigureAwait(false);
                return dataResponse.Result;
            }
            catch (Exception exception)
            {
                throw domainExceptionMapper.Map(exception);
            }
        }

        public async Task<PaymentPlanProcessorOrchestrationModel> HandleAsync(PaymentPlanProcessorOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Only the identifier's Id is sent; nothing from the terminate request object
                // itself goes to the service.
                var dataResponse = await autoWebClient.TerminateAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);
                return dataResponse.Result;
            }
            catch (Exception exception)
            {
                throw domainExceptionMapper.Map(exception);
            }
        }
    }
}
