/*
 * Reads, lists, adds and reruns payment plan imports by forwarding each query or command to a
 * PaymentPlanImportsClient built over the supplied HttpClient. Each HandleAsync awaits one client
 * call and returns the response's Result, and any exception is replaced by the one the inherited
 * domainExceptionMapper returns. Unlike the other web clients here, its serializer also gets an
 * AggregateEventModelJsonConverter. The list query returns a continuation token from the response
 * headers for paging.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Queries;
using Bratalor.Central.WebClient.Domain.PaymentPlanImport;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.PaymentPlanImport
{
    public class PaymentPlanImportWebClient : BaseWebClient, IPaymentPlanImportWebClient
    {
        /// <summary>
        /// Single client instance, configured in the constructor and shared by all calls.
        /// </summary>
        private PaymentPlanImportsClient autoWebClient;

        public PaymentPlanImportWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new PaymentPlanImportsClient(httpClient);
            // Newtonsoft uses the first registered converter that accepts a type, so
            // AggregateEventModelJsonConverter gets the first chance at any type both converters
            // could handle.
            autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<PaymentPlanImportModel> HandleAsync(PaymentPlanImportGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false);
                return response.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<PaymentPlanImportModel>> HandleAsync(PaymentPlanImportGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Positional arguments must follow the client's parameter order: created window,
                // modified window, status, financial subscription id, search text, page size,
                // continuation token. Status is sent through ToString, and an unset value stays
                // null.
                var response = await autoWebClient.GetAllAsync(query?.CreatedOnOrAfter, query?.CreatedBefore, query?.ModifiedOnOrAfter, query?.ModifiedBefore, query.Status?.ToString(), query?.FinancialSubscriptionId, query?.SearchText, query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
                // The caller feeds the header token back through PageParameters.ContinuationToken
                // to read the next page.
                return new PagedResult<PaymentPlanImportModel>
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

        public async Task<PaymentPlanImportModel> HandleAsync(PaymentPlanImportCommand<PaymentPlanImportAddRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // The import id comes from the Identifier, and the add request is sent as the
                // body.
                var response = await autoWebClient.AddAsync(command?.Identifier?.Id, command.Request, cancellationToken).ConfigureAwait(false);
                return response.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PaymentPlanImportModel> HandleAsync(PaymentPlanImportCommand<PaymentPlanImportRerunRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Rerun forwards the Identifier's ETag along with its id. A missing Identifier
                // sends null for both.
                var response = await autoWebClient.RerunAsync(command.Identifier?.Id, command.Identifier?.ETag, command.Request, cancellationToken).ConfigureAwait(false);
                return response.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
    }
}
