/*
 * Adapts the registration service's HTTP API to the IRegistrationWebClient handler interface. Each
 * HandleAsync overload takes one query or command object, unpacks its fields into a call on a
 * single RegistrationsClient built over the supplied HttpClient, and returns the response body
 * from result.Result. The constructor configures that client's Newtonsoft serializer settings
 * before any call is made, so every request and response goes through the same converters. List
 * queries also read the "continuation-token" response header into a PagedResult for fetching the
 * next page. Any exception raised while building or awaiting a call is replaced by whatever
 * domainExceptionMapper.Map returns, so callers receive the mapper's result instead of the
 * original exception.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Bratalor.Central.Cloud.Domain.Registration.Commands;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Registration.Models;
using Bratalor.Central.Cloud.Domain.Registration.Queries;
using Bratalor.Central.WebClient.Domain.Registration.Commands.Requests;

using Bratalor.Central.WebClient.Domain.Registration;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Central.WebClient.Domain;
using ZettaVision.CloudCore.Domain;
using System.Runtime.Serialization.Json;
using Bratalor.Central.Cloud.Domain.Registration;
using Newtonsoft.Json;
using System.Security.Authentication;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Central.WebClient.Infrastructure.Registration
{
    /// <summary>
    /// Holds no state of its own besides the one generated client created in the constructor; every
    /// handler reuses it, so the converters added there apply to all calls made through this
    /// instance.
    /// </summary>
    public class RegistrationWebClient : BaseWebClient, IRegistrationWebClient
    {
        /// <summary>
        /// Generated API client that performs the HTTP requests; each call returns a wrapper whose
        /// Result is the deserialized body and whose Headers are the response headers, which the
        /// paged handlers read.
        /// </summary>
        private RegistrationsClient autoWebClient;
        /// <summary>
        /// assemblyNames go only to the base class, while httpClient is handed to
        /// RegistrationsClient. Its base address, default headers and lifetime stay as the caller
        /// configured them, since nothing here changes or disposes it.
        /// </summary>
        public RegistrationWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new RegistrationsClient(httpClient);
            // Converters must be added here, before any request, because the settings are shared
            // by every later call; a converter added afterwards would only affect calls made after
            // it.
            autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
            // StringEnumConverter makes Newtonsoft read and write enum values by member name
            // rather than by integer value.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        /// <summary>
        /// Fetches one registration by id. query is dereferenced inside the try block, so a null
        /// query raises a NullReferenceException that is itself passed through
        /// domainExceptionMapper.Map rather than escaping unmapped.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // ConfigureAwait(false) lets the continuation run without returning to the
                // caller's synchronization context; only the body is returned and the response
                // headers are dropped.
                var result = await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                // Map receives every exception type, including cancellation triggered by the
                // token, and its return value is thrown in place of ex, so the thrown exception's
                // stack trace starts at this line.
                throw domainExceptionMapper.Map(ex);
            }
        }
        /// <summary>
        /// Lists registrations one page at a time, and unlike the other handlers the token has no
        /// default. Every field is read with ?. so a null query, or one with null PageParameters,
        /// sends all filters and paging values as null instead of throwing.
        /// </summary>
        public async Task<PagedResult<RegistrationModel>> HandleAsync(RegistrationGetAllQuery query, CancellationToken cancellationToken)
        {
            try
            {
                // Arguments are positional and must stay in the generated method's parameter
                // order; the two literal nulls fill slots this query type has no field for.
                // ProcessInfoStatus is sent as its ToString() text, and a null status stays null.
                var result = await autoWebClient.GetAllAsync(
                    query?.CreatedOnOrAfter, query?.CreatedBefore, null, null,
                    query?.Completed, query?.SearchText, query?.ProcessInfoStatus?.ToString(),
                    query?.UserId, query?.Email, query?.HasReferral, query?.HasPaymentTokenError, query?.HasReferralCustomerId, query?.HasReferralCode,
                    query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken,
                    cancellationToken).ConfigureAwait(false);
                // Items come from the body and the next-page token from the "continuation-token"
                // response header; that value is what a caller passes back as
                // PageParameters.ContinuationToken, with the same filters, to request the
                // following page.
                return new PagedResult<RegistrationModel>
                {
                    Items = result.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(result.Headers, "continuation-token"),
                };
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
        /// <summary>
        /// Returns the event history of one registration a page at a time, using the same
        /// header-based continuation as the list query; OrderReversed is forwarded as given, and a
        /// null query sends a null Id.
        /// </summary>
        public async Task<PagedResult<AggregateEventModel>> HandleAsync(RegistrationGetAllEventsQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.GetAllEventsAsync(
                    query?.Id,
                    query?.OrderReversed,
                    query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken,
                    cancellationToken).ConfigureAwait(false);
                return new PagedResult<AggregateEventModel>
                {
                    Items = result.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(result.Headers, "continuation-token"),
                };
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
        /// <summary>
        /// Same paging as the events query above, but the fields sit one level deeper under
        /// query.Query, so either a null outer query or a null inner Query yields null arguments
        /// rather than an exception.
        /// </summary>
        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(RegistrationGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.GetAllEventsWithDetailsAsync(
                    query?.Query?.Id,
                    query?.Query?.OrderReversed,
                    query?.Query?.PageParameters?.MaxItemCount, query?.Query?.PageParameters?.ContinuationToken,
                    cancellationToken).ConfigureAwait(false);
                return new PagedResult<AggregateEventWithDetailsModel>
                {
                    Items = result.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(result.Headers, "continuation-token"),
                };
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }


        /// <summary>
        /// Asks the service whether an email address is available and returns its model unchanged.
        /// A null query throws inside the try and is mapped like any other failure.
        /// </summary>
        public async Task<RegistrationEmailAvailableModel> HandleAsync(RegistrationGetEmailAvailableQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.GetEmailAvailableAsync(query.Email, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Creating a registration uses no Identifier: only the request body is sent, and the
        /// registration returned by the service is handed back.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationCreateRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.CreateAsync(command.Request, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
        /// <summary>
        /// Preview creation goes to its own endpoint with the same body-only shape and returns a
        /// RegistrationModel just like a real creation; nothing here marks the result as a preview.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationCreatePreviewRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.CreatePreviewAsync(command.Request, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
        /// <summary>
        /// From here on, change commands share one shape: command.Identifier supplies the
        /// registration Id and the ETag the caller holds, command.Request is the body, and the
        /// updated registration is returned. A null Identifier throws before any request is sent
        /// and is mapped.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeCurrencyRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.ChangeCurrencyAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeItemsRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.ChangeItemsAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeUserIdRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.ChangeUserIdAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeCustomerRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.ChangeCustomerAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeShippingRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.ChangeShippingAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Follows the same Id, ETag and body pattern; the RegistrationProcessRequest built by the
        /// caller is forwarded unchanged.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationProcessRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.ProcessAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
        /// <summary>
        /// The request object only selects this overload; its contents are never sent, since
        /// RefreshPricesAsync takes just the Id and ETag.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationRefreshPricesRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.RefreshPricesAsync(command.Identifier.Id, command.Identifier.ETag, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangePlanRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.ChangePlanAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Forwarded like the other changes; the body is serialized by the client's shared
        /// Newtonsoft settings before it is sent.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangePasswordRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.ChangePasswordAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// The controller-specific request type is passed straight to AgreeToAgreementAsync with
        /// the usual Id and ETag.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationAgreeToAgreementForControllerRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.AgreeToAgreementAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeReferralRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.ChangeReferralAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
        /// <summary>
        /// Like the price refresh, removal sends only Id and ETag, and the request object just
        /// selects the overload.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationRemoveReferralRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.RemoveReferralAsync(command.Identifier.Id, command.Identifier.ETag, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeReferralWithReferralCodeRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.ChangeReferralWithReferralCodeAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// The only handler with no return value, and the only command on an existing registration
        /// sent without its ETag: the Id and body go to the service, and any response from the call
        /// is discarded.
        /// </summary>
        public async Task HandleAsync(RegistrationCommand<RegistrationCopyReferralToSubscriptionRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                await autoWebClient.CopyReferralToSubscriptionAsync(command.Identifier.Id, command.Request, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Uses the same Id, ETag and body pattern as the other changes and returns the updated
        /// registration.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangePaymentTokenErrorRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.ChangePaymentTokenErrorAsync(command.Identifier.Id, command.Identifier.ETag, command.Request, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
    }
}
