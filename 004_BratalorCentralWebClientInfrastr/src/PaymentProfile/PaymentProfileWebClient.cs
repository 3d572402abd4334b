/*
 * Exposes the payment profile service as domain query and command handlers by delegating each
 * HandleAsync overload to the wrapped PaymentProfilesClient. Single-item calls return the response
 * body directly. List calls build a PagedResult from the body plus the 'continuation-token'
 * response header, and the remove command returns no value. Every call sits in a try whose catch
 * sends any exception, cancellation included, through the inherited domainExceptionMapper and
 * throws the result.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Commands;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Models;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Queries;
using Bratalor.Central.WebClient.Domain.PaymentProfile;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.PaymentProfile
{
    /// <seealso cref="IPaymentProfileWebClient" />
    public class PaymentProfileWebClient : BaseWebClient, IPaymentProfileWebClient, IPaymentProfileQueryHandler, IPaymentProfileCommandHandler
    {
        /// <summary>
        /// Created in the constructor and reused by every handler, so the converter added there
        /// applies to every request and response.
        /// </summary>
        private PaymentProfilesClient autoWebClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentProfileWebClient"/> class.
        /// </summary>
        /// <param name="httpClient">The HTTP client.</param>
        /// <param name="assemblyNames">The assembly names.</param>
        public PaymentProfileWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
            : base(assemblyNames)
        {
            // The injected HttpClient is used as given and is not disposed by this class.
            autoWebClient = new PaymentProfilesClient(httpClient);
            // With StringEnumConverter, enum values go over the wire as names; removing it would
            // switch them to numbers in both directions.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<PaymentProfileModel> HandleAsync(PaymentProfileGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // The query is dereferenced directly, so a null query throws inside the try and
                // surfaces as a mapped exception.
                var dataResponse = await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false);
                return dataResponse.Result;
            }
            catch (Exception exception)
            {
                throw domainExceptionMapper.Map(exception);
            }
        }

        public async Task<PaymentProfileModel> HandleAsync(PaymentProfileCommand<PaymentProfileCreateRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // The whole create request is sent as the body, unlike the remove command, which
                // sends only the identifier's Id.
                var dataResponse = await autoWebClient.CreateAsync(command.Request, cancellationToken).ConfigureAwait(false);
                return dataResponse.Result;
            }
            catch (Exception exception)
            {
                throw domainExceptionMapper.Map(exception);
            }
        }

        /// <summary>
        /// Unlike the other handlers here, cancellationToken has no default value, so callers must
        /// pass one explicitly.
        /// </summary>
        public async Task<PagedResult<PaymentProfileModel>> HandleAsync(PaymentProfileGetAllQuery query, CancellationToken cancellationToken)
        {
            try
            {
                // Null-conditional access means a null query or a null PageParameters sends null
                // for the affected filters and paging values rather than throwing.
                var dataResponse = await autoWebClient.GetAllAsync(
                    query?.Paged,
                    query?.CustomerId,
                    query?.PageParameters?.MaxItemCount,
                    query?.PageParameters?.ContinuationToken,
                    cancellationToken).ConfigureAwait(false);

                // The items are the response body. The token is read from the 'continuation-token'
                // header so the caller can feed it back through PageParameters.ContinuationToken
                // on the next call.
                return new PagedResult<PaymentProfileModel>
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

        public async Task<PagedResult<PaymentProfileWithDetailsModel>> HandleAsync(PaymentProfileGetAllWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // The with-details query wraps a plain get-all query in its Query property, and
                // the same filters are read from there. A null at either level sends nulls rather
                // than throwing.
                var dataResponse = await autoWebClient.GetAllWithDetailsAsync(
                    query?.Query?.Paged,
                    query?.Query?.CustomerId,
                    query?.Query?.PageParameters?.MaxItemCount,
                    query?.Query?.PageParameters?.ContinuationToken,
                    cancellationToken).ConfigureAwait(false);

                return new PagedResult<PaymentProfileWithDetailsModel>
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

        public async Task HandleAsync(PaymentProfileCommand<PaymentProfileRemoveRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // The call is awaited only for completion or failure; no body is returned to the
                // caller.
                await autoWebClient.RemoveAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw domainExceptionMapper.Map(exception);
            }
        }
    }
}
