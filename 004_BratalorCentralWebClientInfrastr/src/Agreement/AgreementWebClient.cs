/*
 * Adapts agreement queries and commands to a generated HTTP client. Each HandleAsync unpacks its
 * input into positional arguments, awaits the generated call and returns the response body. Any
 * exception is replaced by the result of the inherited exception mapper. Only the string enum
 * converter is registered here, and every overload except the cached lookup needs the caller to
 * pass a cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Agreement.Commands;
using Bratalor.Central.Cloud.Domain.Agreement.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Agreement.Models;
using Bratalor.Central.Cloud.Domain.Agreement.Queries;
using Bratalor.Central.WebClient.Domain.Agreement;
using System.Net.Http;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Newtonsoft.Json.Converters;

namespace Bratalor.Central.WebClient.Infrastructure.Agreement
{
    public class AgreementWebClient
        : BaseWebClient
        , IAgreementWebClient
    {
        /// <summary>
        /// The generated client that makes the HTTP calls. It is created once in the constructor
        /// and shared by all handlers.
        /// </summary>
        private AgreementsClient autoWebClient;

        public AgreementWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
            : base(assemblyNames)
        {
            // The converter below changes only this instance's serializer settings, so it applies
            // to every request and response that passes through this client.
            autoWebClient = new AgreementsClient(httpClient);
            //Make sure to parse all flag enums to string value to support flag combinations
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        /// <summary>
        /// query.Id is read without a null check, so a null query throws inside the try block and
        /// reaches the mapper.
        /// </summary>
        public async Task<AgreementModel> HandleAsync(AgreementGetByIdQuery query, CancellationToken cancellationToken)
        {
            try
            {
                var result = await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// This does the same id lookup but routes it to the generated client's cache-named
        /// endpoint; this method itself stores nothing.
        /// </summary>
        public async Task<AgreementModel> HandleAsync(AgreementGetByIdWithCacheQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.GetByIdWithCacheAsync(query.Id, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<AgreementModel> HandleAsync(AgreementGetByIdAndVersionQuery query, CancellationToken cancellationToken)
        {
            try
            {
                // Id and Version are sent together. A null query throws before the call is made
                // and is mapped like other failures.
                var result = await autoWebClient.GetByIdAndVersionAsync(query.Id, query.Version, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<AgreementModel>> HandleAsync(AgreementGetAllQuery query, CancellationToken cancellationToken)
        {
            try
            {
                // Ids is flattened to a comma-separated string. The next-page token is read from
                // the "continuation-token" response header and goes back in through
                // PageParameters.
                var result = await autoWebClient.GetAllAsync(query?.Archived, ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Ids), query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
                return new PagedResult<AgreementModel>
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

        public async Task<AgreementModel> HandleAsync(AgreementCommand<AgreementAddRequest> command, CancellationToken cancellationToken)
        {
            try
            {
                // An add sends only the id from Identifier, unlike a change, which also sends the
                // ETag.
                var result = await autoWebClient.AddAsync(command?.Identifier?.Id, command?.Request, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<AgreementModel> HandleAsync(AgreementCommand<AgreementChangeRequest> command, CancellationToken cancellationToken)
        {
            try
            {
                // The id and ETag from Identifier travel with the request, and a null command
                // sends null for all three.
                var result = await autoWebClient.ChangeAsync(command?.Identifier?.Id, command?.Identifier?.ETag, command?.Request, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
    }
}
