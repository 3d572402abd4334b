/*
 * Exposes the physical product service as domain query and command handlers, each HandleAsync
 * overload turning its query or command into a call on the wrapped PhysicalProductsClient and
 * returning the response body. Paged lists combine the body with the 'continuation-token' response
 * header into a PagedResult. The cache-backed list and the Chargify component list come back as
 * plain sequences. Change and image commands carry the identifier's Id and ETag, uploads wrap the
 * request's file in a FileParameter, and the cache refresh returns nothing. Every call throws
 * whatever the inherited domainExceptionMapper makes of any exception.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Queries;
using Bratalor.Central.WebClient.Domain.PhysicalProduct;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Chargify.Domain.Component.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.PhysicalProduct
{
    /// <seealso cref="IPhysicalProductWebClient" />
    public class PhysicalProductWebClient : BaseWebClient, IPhysicalProductWebClient
    {
        /// <summary>
        /// A single client instance is created in the constructor. Every handler goes through it,
        /// so its JSON settings are shared by all calls.
        /// </summary>
        private PhysicalProductsClient autoWebClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="PhysicalProductWebClient"/> class.
        /// </summary>
        /// <param name="httpClient">The HTTP client.</param>
        /// <param name="assemblyNames">The assembly names.</param>
        public PhysicalProductWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
            : base(assemblyNames)
        {
            // The injected HttpClient is used as given and is not disposed by this class.
            autoWebClient = new PhysicalProductsClient(httpClient);
            // Adds StringEnumConverter so enum values are written and read by name rather than by
            // numeric value.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<PhysicalProductModel> HandleAsync(PhysicalProductGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // A null query throws on query.Id inside the try, so it goes through the mapper
                // like any service error.
                var dataResponse = await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false);
                return dataResponse.Result;
            }
            catch (Exception exception)
            {
                throw domainExceptionMapper.Map(exception);
            }
        }

        public async Task<PagedResult<PhysicalProductModel>> HandleAsync(PhysicalProductGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Archived, Paged and InternalOnly are read through null-conditionals, so a null
                // query sends null for each filter, along with a null page size and token.
                var dataResponse = await autoWebClient.GetAllAsync(
                    query?.Archived,
                    query?.Paged,
                    query?.InternalOnly,
                    query?.PageParameters?.MaxItemCount,
                    query?.PageParameters?.ContinuationToken,
                    cancellationToken).ConfigureAwait(false);

                // Page items come from the body, and the next-page token comes from the
                // 'continuation-token' header. Callers can return that token through
                // PageParameters.ContinuationToken.
                return new PagedResult<PhysicalProductModel>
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

        public async Task<PhysicalProductWithExpandedDetailsModel> HandleAsync(PhysicalProductGetByIdWithExpandedDetailsQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Currency is forwarded alongside the id. Both are read without a null check, so
                // the query must be non-null.
                var dataResponse = await autoWebClient.GetByIdWithExpandedDetailsAsync(query.Id, query.Currency, cancellationToken).ConfigureAwait(false);
                return dataResponse.Result;
            }
            catch (Exception exception)
            {
                throw domainExceptionMapper.Map(exception);
            }
        }

        public async Task<PagedResult<PhysicalProductWithDetailsModel>> HandleAsync(PhysicalProductGetAllWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Takes the same filters as the plain get-all plus Currency, in the order the
                // client method expects them: Archived, Currency, Paged, InternalOnly, then page
                // size and token.
                var dataResponse = await autoWebClient.GetAllWithDetailsAsync(
                    query?.Archived,
                    query?.Currency,
                    query?.Paged,
                    query?.InternalOnly,
                    query?.PageParameters?.MaxItemCount,
                    query?.PageParameters?.ContinuationToken,
                    cancellationToken).ConfigureAwait(false);

                return new PagedResult<PhysicalProductWithDetailsModel>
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

        public async Task<PhysicalProductWithExpandedDetailsModel> HandleAsync(PhysicalProductGetByIdWithExpandedDetailsFromCacheQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Takes the same id and currency as the expanded-details lookup but calls
                // GetByIdWithExpandedDetailsFromCacheAsync instead.
                var dataResponse = await autoWebClient.GetByIdWithExpandedDetailsFromCacheAsync(query.Id, query.Currency, cancellationToken).ConfigureAwait(false);
                return dataResponse.Result;
            }
            catch (Exception exception)
            {
                throw domainExceptionMapper.Map(exception);
            }
        }

        public async Task<IEnumerable<PhysicalProductWithDetailsModel>> HandleAsync(PhysicalProductGetAllWithDetailsFromCacheQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Currency is read before the null-conditional reads below, so a null query throws
                // here, within the try, before any request goes out.
                var currency = query.Currency;
                // This listing takes SoftwareProductId but no paging values. The result is the
                // body alone, and no continuation token is read.
                var dataResponse = await autoWebClient.GetAllWithDetailsFromCacheAsync(
                    query?.Archived,
                    currency,
                    query?.SoftwareProductId,
                    query?.InternalOnly,
                    cancellationToken).ConfigureAwait(false);
                return dataResponse.Result;
            }
            catch (Exception exception)
            {
                throw domainExceptionMapper.Map(exception);
            }
        }

        public async Task<IEnumerable<ComponentModel>> HandleAsync(PhysicalProductGetAllCharifyComponentsQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // OnlyUnmapped is the only filter, and a null query sends null. The result is the
                // component models from the body, unpaged.
                var dataResponse = await autoWebClient.GetAllChargifyComponentsAsync(query?.OnlyUnmapped, cancellationToken).ConfigureAwait(false);
                return dataResponse.Result;
            }
            catch (Exception exception)
            {
                throw domainExceptionMapper.Map(exception);
            }
        }

        public async Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductAddRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var dataResponse = await autoWebClient.AddAsync(
                    command?.Identifier.Id,
                    command?.Request,
                    cancellationToken).ConfigureAwait(false);
                return dataResponse.Result;
            }
            catch (Exception exception)
            {
                throw domainExceptionMapper.Map(exception);
            }
        }

        public async Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductChangeRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Id and ETag both come from the identifier and are sent with the change request.
                // A null command or identifier sends nulls for them.
                var dataResponse = await autoWebClient.ChangeAsync(
                    command?.Identifier?.Id,
                    command?.Identifier?.ETag,
                    command?.Request,
                    cancellationToken).ConfigureAwait(false);
                return dataResponse.Result;
            }
            catch (Exception exception)
            {
                throw domainExceptionMapper.Map(exception);
            }
        }

        public async Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductUploadImageRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Unlike Id and ETag, the file is read from command.Request.File without null
                // checks. A missing command, request or file therefore throws before the upload
                // starts.
                var dataResponse = await autoWebClient.UploadImageAsync(
                    command?.Identifier?.Id,
                    command?.Identifier?.ETag,
                    new FileParameter(command.Request.File.Stream, command.Request.File.FileName, command.Request.File.ContentType),
                    cancellationToken).ConfigureAwait(false);
                return dataResponse.Result;
            }
            catch (Exception exception)
            {
                throw domainExceptionMapper.Map(exception);
            }
        }

        public async Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductUploadAdditionalImageRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Has the same shape as the main image upload, but the file goes to
                // UploadAdditionalImageAsync.
                var dataResponse = await autoWebClient.UploadAdditionalImageAsync(
                    command?.Identifier?.Id,
                    command?.Identifier?.ETag,
                    new FileParameter(command.Request.File.Stream, command.Request.File.FileName, command.Request.File.ContentType),
                    cancellationToken).ConfigureAwait(false);
                return dataResponse.Result;
            }
            catch (Exception exception)
            {
                throw domainExceptionMapper.Map(exception);
            }
        }

        public async Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductRemoveImageRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // Removing the main image needs only the Id and ETag; no request data is sent.
                var dataResponse = await autoWebClient.RemoveImageAsync(
                    command?.Identifier?.Id,
                    command?.Identifier?.ETag,
                    cancellationToken).ConfigureAwait(false);
                return dataResponse.Result;
            }
            catch (Exception exception)
            {
                throw domainExceptionMapper.Map(exception);
            }
        }

        public async Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductRemoveAdditionalImageRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var dataResponse = await autoWebClient.RemoveAdditionalImageAsync(
                    command?.Identifier?.Id,
                    command.Request.AdditionalImageIndex,
                    command?.Identifier?.ETag,
                    cancellationToken).ConfigureAwait(false);
                return dataResponse.Result;
            }
            catch (Exception exception)
            {
                throw domainExceptionMapper.Map(exception);
            }
        }

        public async Task HandleAsync(PhysicalProductCommand<PhysicalProductRefreshCacheForGetAllWithDetailsRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // The command's contents are not used. The call takes only the token, and nothing
                // is returned once it completes.
                await autoWebClient.RefreshCacheForGetAllWithDetailsAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw domainExceptionMapper.Map(exception);
            }
        }
    }
}
