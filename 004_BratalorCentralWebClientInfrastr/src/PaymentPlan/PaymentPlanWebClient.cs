/*
 * Forwards payment plan queries and commands from the IPaymentPlanWebClient interface to a
 * PaymentPlansClient built over the supplied HttpClient. Every HandleAsync overload takes the same
 * path: it pulls ids, filters and request bodies out of the domain object, awaits the matching
 * client call, and returns the response's Result. Any exception raised on the way is passed to the
 * inherited domainExceptionMapper, and whatever Map returns is thrown in its place. The list query
 * also returns a continuation token read from the response headers, which the caller sends back to
 * fetch the next page.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Queries;
using Bratalor.Central.WebClient.Domain.PaymentPlan;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.PaymentPlan
{
    public class PaymentPlanWebClient : BaseWebClient, IPaymentPlanWebClient
    {
        /// <summary>
        /// Created once in the constructor and shared by every HandleAsync call, so its serializer
        /// settings must be in place before the first request.
        /// </summary>
        private PaymentPlansClient autoWebClient;

        /// <summary>
        /// The assembly names go only to the base class. The HttpClient is not stored here; it is
        /// only handed to the PaymentPlansClient.
        /// </summary>
        public PaymentPlanWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new PaymentPlansClient(httpClient);
            // Newtonsoft's StringEnumConverter reads and writes enum values as their names instead
            // of their numbers.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<PaymentPlanModel> HandleAsync(PaymentPlanGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // ConfigureAwait(false) lets the rest of the method run without returning to the
                // caller's synchronization context.
                var response = await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false);
                // Only the body is returned; the status code and headers of the response are
                // dropped.
                return response.Result;
            }
            catch (Exception ex)
            {
                // Throwing Map's result, rather than a bare rethrow, means the caller gets the
                // mapped exception; the original details reach the caller only if Map keeps them.
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PaymentPlanWithDetailsModel> HandleAsync(PaymentPlanGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Same shape as the plain get-by-id call, but it asks for the model with details
                // and returns that richer type.
                var response = await autoWebClient.GetByIdWithDetailsAsync(query.Id, cancellationToken).ConfigureAwait(false);
                return response.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<PaymentPlanModel>> HandleAsync(PaymentPlanGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Named arguments tie each query field to its client parameter. Null-conditional
                // access turns a missing part of the query or page parameters into a null
                // argument. Sort and SortDirection are sent through ToString, so a set value goes
                // as its text and an unset one stays null.
                var response = await autoWebClient.GetAllAsync(
                    customerId: query?.CustomerId,
                    sort: query.Sort?.ToString(),
                    sortDirection: query?.SortDirection?.ToString(),
                    canProcess: query?.CanProcess,
                    paged: query?.Paged,
                    nextBillingDateOnOrAfter: query?.NextBillingDateOnOrAfter,
                    nextBillingDateBefore: query?.NextBillingDateBefore,
                    statuses: ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Statuses),
                    pageSize: query?.PageParameters?.MaxItemCount,
                    continuationToken: query?.PageParameters?.ContinuationToken,
                    cancellationToken: cancellationToken).ConfigureAwait(false);
                // Items come from the response body and the token comes from the
                // "continuation-token" header. The caller passes that token back in
                // PageParameters.ContinuationToken to continue where this page ended.
                return new PagedResult<PaymentPlanModel>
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

        public async Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanChangePaymentProfileRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // The plan id comes from the command's Identifier, and the command's Request is
                // sent as the body of the payment profile change.
                var response = await autoWebClient.ChangePaymentProfileAsync(command?.Identifier?.Id, command.Request, cancellationToken).ConfigureAwait(false);
                return response.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanProcessRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Process, and Reactivate below, use the same id-plus-request pattern as the other
                // commands. Each returns the plan model from the response.
                var response = await autoWebClient.ProcessAsync(command?.Identifier?.Id, command?.Request, cancellationToken).ConfigureAwait(false);
                return response.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanChangeRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await autoWebClient.ChangeAsync(command?.Identifier?.Id, command.Request, cancellationToken).ConfigureAwait(false);
                return response.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanCancelRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await autoWebClient.CancelAsync(command?.Identifier?.Id, command.Request, cancellationToken).ConfigureAwait(false);
                return response.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanReactivateRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await autoWebClient.ReactivateAsync(command?.Identifier?.Id, command?.Request, cancellationToken).ConfigureAwait(false);
                return response.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
    }
}
