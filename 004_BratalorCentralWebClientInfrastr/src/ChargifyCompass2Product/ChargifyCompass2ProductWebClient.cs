/*
 * Exposes lookups, paged searches, a product listing, add, change and a metafield update for one
 * product type by forwarding each call to an inner HTTP client over the supplied HttpClient. Each
 * handler reads its query or command, awaits one client method and returns the Result of the
 * response. The paged search also copies the "continuation-token" response header into the page it
 * returns. Every exception, including null dereferences of the incoming objects, is handed to the
 * mapper inherited from BaseWebClient, whose result is what gets thrown. The constructor builds
 * and configures the client that all handlers share.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Models;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Queries;
using Bratalor.Central.WebClient.Domain.ChargifyCompass2Product;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Compass.WebClient.Domain.Product.Models;
using System.Net.Http;

namespace Bratalor.Central.WebClient.Infrastructure.ChargifyCompass2Product
{
    public class ChargifyCompass2ProductWebClient : BaseWebClient, IChargifyCompass2ProductWebClient
    {
        /// <summary>
        /// Assigned once in the constructor; every handler issues its request through this
        /// instance.
        /// </summary>
        private ChargifyCompass2ProductsClient autoWebClient;

        public ChargifyCompass2ProductWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            this.autoWebClient = new ChargifyCompass2ProductsClient(httpClient);
            // StringEnumConverter makes enum values in sent and received JSON appear as names
            // instead of Newtonsoft's default integers.
            this.autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }
        #region Query
        public async Task<ChargifyCompass2ProductModel> HandleAsync(ChargifyCompass2ProductGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // A null query throws on query.Id inside the try and therefore reaches the mapper.
                // ConfigureAwait(false) keeps the continuation off the caller's synchronization
                // context, avoiding deadlocks for blocking callers.
                var aggregate = await this.autoWebClient
                    .GetByIdAsync(query.Id, cancellationToken)
                    .ConfigureAwait(false);
                return aggregate.Result;
            }
            catch (Exception exception)
            {
                // Callers receive the mapper's exception instead of the raw client exception.
                throw this.domainExceptionMapper.Map(exception);
            }
        }

        public async Task<PagedResult<ChargifyCompass2ProductModel>> HandleAsync(ChargifyCompass2ProductGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Null-conditionals let a null query or null PageParameters through. The archived,
                // searchText and paging arguments are then simply null.
                var aggregate = await this.autoWebClient
                    .GetAllAsync(
                        archived: query?.Archived,
                        searchText: query?.SearchText,
                        maxItemCount: query?.PageParameters?.MaxItemCount,
                        continuationToken: query?.PageParameters?.ContinuationToken,
                        cancellationToken)
                    .ConfigureAwait(false);

                // The page's ContinuationToken is read from the "continuation-token" response
                // header. Passing it back in PageParameters.ContinuationToken retrieves the next
                // page.
                return new PagedResult<ChargifyCompass2ProductModel>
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

        public async Task<IEnumerable<ProductResponse>> HandleAsync(ChargifyCompass2ProductGetAllCompass2Products query, CancellationToken cancellationToken = default)
        {
            try
            {
                // query.OnlyUnmapped is read without a null check, so a null query fails here and
                // is mapped. The listing comes back as a plain sequence without paging.
                var aggregate = await this.autoWebClient
                    .GetAllCompass2ProductsAsync(onlyUnmapped: query.OnlyUnmapped, cancellationToken: cancellationToken)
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
        public async Task<ChargifyCompass2ProductModel> HandleAsync(
                ChargifyCompass2ProductCommand<ChargifyCompass2ProductAddRequest> command,
                CancellationToken cancellationToken = default)
        {
            try
            {
                // command and Identifier are dereferenced directly. The Id and the Request are
                // sent to AddAsync as separate arguments.
                var aggregate = await this.autoWebClient.AddAsync(command.Identifier.Id, command.Request, cancellationToken).ConfigureAwait(false);
                return aggregate.Result;
            }
            catch (Exception exception)
            {
                // The mapper decides which exception the caller finally sees.
                throw this.domainExceptionMapper.Map(exception);
            }
        }

        // Update
        public async Task<ChargifyCompass2ProductModel> HandleAsync(
            ChargifyCompass2ProductCommand<ChargifyCompass2ProductChangeRequest> command,
            CancellationToken cancellationToken = default)
        {
            try
            {
                // The Identifier's ETag travels with its Id. All values use null-conditionals, so
                // a null command, Identifier or Request is forwarded as null rather than throwing
                // before the call.
                var aggregate = await this.autoWebClient.ChangeAsync(command?.Identifier?.Id, command?.Identifier?.ETag, command?.Request, cancellationToken).ConfigureAwait(false);
                return aggregate.Result;
            }
            catch (Exception exception)
            {
                throw this.domainExceptionMapper.Map(exception);
            }
        }

        public async Task<MetafieldModel> HandleAsync(
            ChargifyCompass2ProductCommand<ChargifyCompass2ProductUpdateChargifyMetafieldRequest> command,
            CancellationToken cancellationToken = default)
        {
            try
            {
                // Nothing from the command is passed; only the cancellation token reaches
                // UpdateChargifyMetafieldAsync. The response holds a MetafieldModel, not a product
                // model.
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
