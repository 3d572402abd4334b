/*
 * Exposes promotion reads and writes as HandleAsync overloads, each mapping one query or command
 * type to one call on a generated HTTP client built in the constructor. Reads by id return the
 * response body's Result. The list query builds a PagedResult from the body and the
 * continuation-token header. Each handler catches every failure, cancellation included, and throws
 * whatever the inherited domain exception mapper returns instead.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Bratalor.Central.Cloud.Domain.Promotion.Commands;
using Bratalor.Central.Cloud.Domain.Promotion.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Promotion.Models;
using Bratalor.Central.Cloud.Domain.Promotion.Queries;
using Bratalor.Central.WebClient.Domain.Promotion;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.Promotion
{
    public class PromotionWebClient : BaseWebClient, IPromotionWebClient
    {
        /// <summary>
        /// Created in the constructor from the caller's HttpClient and used by every handler.
        /// </summary>
        private PromotionsClient autoWebClient;

        public PromotionWebClient(System.Net.Http.HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new PromotionsClient(httpClient);
            // Enums go over the wire as names rather than numbers in both directions.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        /// <summary>
        /// GetById
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="DomainException">Not Found.</exception>
        /// <exception cref="Exception">Error.</exception>
        public async Task<PromotionModel> HandleAsync(PromotionGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // The query is read without a null check; a null query throws inside the try and
                // goes to the mapper.
                return (await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// GetAll
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="DomainException">Not Found.</exception>
        /// <exception cref="Exception">Error.</exception>
        public async Task<PagedResult<PromotionModel>> HandleAsync(PromotionGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // The Archived and Active filters are passed as given. Through ?., a null query or
                // missing PageParameters sends nulls rather than failing here.
                var result = await autoWebClient.GetAllAsync(query?.Archived, query?.Active, query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);

                // Items is the current page. ContinuationToken comes from the continuation-token
                // response header and can be sent back in PageParameters to get the next page.
                var pagedResult = new PagedResult<PromotionModel>
                {
                    Items = result.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(result.Headers, "continuation-token")
                };

                return pagedResult;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// GetByIdWithDetails
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="DomainException">Not Found.</exception>
        /// <exception cref="Exception">Error.</exception>
        public async Task<PromotionWithDetailsModel> HandleAsync(PromotionGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Addressed only by promotion id and returns the details model rather than the
                // plain one.
                return (await autoWebClient.GetByIdWithDetailsAsync(query.Id, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// GetByIdWithDetailsFromCache
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="DomainException">Not Found.</exception>
        /// <exception cref="Exception">Error.</exception>
        public async Task<PromotionWithDetailsModel> HandleAsync(PromotionGetByIdWithDetailsFromCacheQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Differs from the handler above only in the client method it calls, the cache
                // endpoint; the id and the result handling are the same.
                return (await autoWebClient.GetByIdWithDetailsFromCacheAsync(query.Id, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Create
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="DomainException">Not Found.</exception>
        /// <exception cref="Exception">Error.</exception>
        public async Task<PromotionModel> HandleAsync(PromotionCommand<PromotionCreateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Only the request body is sent; no identifier is read. With ?., a null command
                // sends a null body rather than failing before the call.
                return (await autoWebClient.CreateAsync(command?.Request, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Change
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="DomainException">Not Found.</exception>
        /// <exception cref="Exception">Error.</exception>
        public async Task<PromotionModel> HandleAsync(PromotionCommand<PromotionChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // The id and ETag both come from the identifier. A null command or identifier
                // sends nulls for them, and for the request, rather than failing before the call.
                return (await autoWebClient.ChangeAsync(command?.Identifier?.Id, command?.Identifier?.ETag, command?.Request, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
    }
}
