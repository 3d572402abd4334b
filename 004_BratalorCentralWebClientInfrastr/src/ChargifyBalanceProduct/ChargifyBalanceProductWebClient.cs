/*
 * Exposes lookups, paged searches, a product listing, add, change and a metafield update for one
 * product type by delegating each call to an inner HTTP client over the given HttpClient. Every
 * handler reads what it needs from the query or command, awaits one client call and returns the
 * response's Result. The paged search additionally copies the "continuation-token" response header
 * into the returned page. Exceptions from any step, including null references on the incoming
 * objects, are passed to the mapper inherited from BaseWebClient, and its result is thrown. The
 * client is built in the constructor and shared by all handlers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Models;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Queries;
using Bratalor.Central.WebClient.Domain.ChargifyBalanceProduct;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Pro.WebClient.Domain.Product.Models;
using System.Net.Http;

namespace Bratalor.Central.WebClient.Infrastructure.ChargifyBalanceProduct
{
    public class ChargifyBalanceProductWebClient : BaseWebClient, IChargifyBalanceProductWebClient
    {
        /// <summary>
        /// Set once in the constructor and shared by every handler in the class.
        /// </summary>
        private ChargifyBalanceProductsClient autoWebClient;

        public ChargifyBalanceProductWebClient(HttpClient httpClient,IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            // No StringEnumConverter is added here, unlike the other clients in this document.
            // Enum handling is left to whatever settings the inner client starts with.
            this.autoWebClient = new ChargifyBalanceProductsClient(httpClient);
        }
        #region Query
        public async Task<ChargifyBalanceProductModel> HandleAsync(ChargifyBalanceProductGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // A null query throws on query.Id inside the try and is mapped.
                // ConfigureAwait(false) lets the continuation run off the caller's synchronization
                // context.
                var aggregate = await this.autoWebClient
                    .GetByIdAsync(query.Id, cancellationToken)
                    .ConfigureAwait(false);
                return aggregate.Result;
            }
            catch (Exception exception)
            {
                // The thrown exception is whatever the mapper returns for the caught one.
                throw this.domainExceptionMapper.Map(exception);
            }
        }

        public async Task<PagedResult<ChargifyBalanceProductModel>> HandleAsync(ChargifyBalanceProductGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // All filters use null-conditionals. A null query or null PageParameters therefore
                // sends null values for archived, searchText, professional and paging, rather than
                // failing.
                var aggregate = await this.autoWebClient
                    .GetAllAsync(
                        archived: query?.Archived,
                        searchText: query?.SearchText,
                        professional: query?.Professional,
                        maxItemCount: query?.PageParameters?.MaxItemCount,
                        continuationToken: query?.PageParameters?.ContinuationToken,
                        cancellationToken)
                    .ConfigureAwait(false);

                // ContinuationToken is taken from the "continuation-token" response header.
                // Supplying it back in PageParameters.ContinuationToken continues the listing.
                return new PagedResult<ChargifyBalanceProductModel>
                {
                    Items = aggregate.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(aggregate.Headers, "continuation-token")
                };
            }
            catch (Exception exception)
            {
                throw this.domainExceptionMapper.Map(exception);
            }
        }

        public async Task<IEnumerable<ProductResponse>> HandleAsync(ChargifyBalanceProductGetAllProProducts query, CancellationToken cancellationToken = default)
        {
            try
            {
                // query is dereferenced directly, so a null query fails here and is mapped. The
                // result is a plain sequence, with no paging or continuation token.
                var aggregate = await this.autoWebClient
                    .GetAllProProductsAsync(onlyUnmapped: query.OnlyUnmapped, cancellationToken: cancellationToken)
                    .ConfigureAwait(false);

                return aggregate.Result;
            }
            catch (Exception exception)
            {
                throw this.domainExceptionMapper.Map(exception);
            }
        }
        #endregion
        #region Commands
        // Add
        public async Task<ChargifyBalanceProductModel> HandleAsync(
                ChargifyBalanceProductCommand<ChargifyBalanceProductAddRequest> command,
                CancellationToken cancellationToken = default)
        {
            try
            {
                // Both command and Identifier are dereferenced without guards. The Id and the
                // whole Request go to AddAsync as separate arguments.
                var aggregate = await this.autoWebClient.AddAsync(command.Identifier.Id, command.Request, cancellationToken).ConfigureAwait(false);
                return aggregate.Result;
            }
            catch (Exception exception)
            {
                throw this.domainExceptionMapper.Map(exception);
            }
        }

        // Update
        public async Task<ChargifyBalanceProductModel> HandleAsync(
            ChargifyBalanceProductCommand<ChargifyBalanceProductChangeRequest> command,
            CancellationToken cancellationToken = default)
        {
            try
            {
                // The Identifier's ETag is forwarded alongside its Id. Because every value is read
                // with null-conditionals, a null command or Identifier sends nulls to ChangeAsync
                // instead of throwing before the call.
                var aggregate = await this.autoWebClient.ChangeAsync(command?.Identifier?.Id, command?.Identifier?.ETag, command?.Request, cancellationToken).ConfigureAwait(false);
                return aggregate.Result;
            }
            catch (Exception exception)
            {
                throw this.domainExceptionMapper.Map(exception);
            }
        }

        public async Task<MetafieldModel> HandleAsync(
            ChargifyBalanceProductCommand<ChargifyBalanceProductUpdateChargifyMetafieldRequest> command,
            CancellationToken cancellationToken = default)
        {
            try
            {
                // Only the cancellation token is forwarded; nothing is read from the command. The
                // response carries a MetafieldModel rather than a product model.
                var aggregate = await this.autoWebClient.UpdateChargifyMetafieldAsync(cancellationToken).ConfigureAwait(false);
                return aggregate.Result;
            }
            catch (Exception exception)
            {
                throw this.domainExceptionMapper.Map(exception);
            }
        }
        #endregion
    }
}
