/*
 * Forwards add-on queries and commands, as HandleAsync overloads, to a ChargifyProAddonsClient
 * built on the injected HttpClient, and returns each response's Result. The list query also copies
 * a continuation token from the response headers into a PagedResult. Every overload routes any
 * exception through the inherited domainExceptionMapper, so HTTP errors reach the caller as domain
 * exception types while other exceptions are rethrown unchanged.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Models;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Queries;
using Bratalor.Central.WebClient.Domain.ChargifyProAddon;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Bratalor.Pro.WebClient.Domain.ProductAddon.Models;

namespace Bratalor.Central.WebClient.Infrastructure.ChargifyProAddon
{ 
    public class ChargifyProAddonWebClient : BaseWebClient, IChargifyProAddonWebClient
    {
        private ChargifyProAddonsClient autoWebClient;
    
        public ChargifyProAddonWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
            : base(assemblyNames)
        {
            autoWebClient = new ChargifyProAddonsClient(httpClient);

            // Newtonsoft's StringEnumConverter makes enums convert to and from their names instead
            // of their integer values in the client's JSON.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<ChargifyProAddonModel> HandleAsync(ChargifyProAddonGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // ConfigureAwait(false) resumes without the caller's synchronization context, as
                // every call in this class does.
                var response = await autoWebClient
                    .GetByIdAsync(query.Id, cancellationToken)
                    .ConfigureAwait(false);

                return response.Result;
            }
            catch (Exception ex)
            {
                // Map returns the exception rather than throwing it; an ApiException becomes a
                // domain type chosen from the body or the status code, e.g. a 404 gives
                // ObjectNotFoundException.
                throw domainExceptionMapper.Map(ex);
            }
        }
    
        public async Task<PagedResult<ChargifyProAddonModel>> HandleAsync(ChargifyProAddonGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // A null query, or null PageParameters, sends null for every filter and paging
                // value. The token read back from the continuation-token header is null when the
                // header is absent; a caller pages by putting it into the next query's
                // PageParameters.ContinuationToken.
                var response = await autoWebClient
                    .GetAllAsync(query?.Archived, query?.SearchText, query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken)
                    .ConfigureAwait(false);

                return new PagedResult<ChargifyProAddonModel>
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

        public async Task<IEnumerable<ProductAddonResponse>> HandleAsync(ChargifyProAddonGetAllProProductAddons query, CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await autoWebClient
                    .GetAllProProductAddonsAsync(query.OnlyUnmapped, cancellationToken)
                    .ConfigureAwait(false);

                return response.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<ChargifyProAddonModel> HandleAsync(ChargifyProAddonCommand<ChargifyProAddonAddRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await autoWebClient
                    .AddAsync(command.Identifier.Id, command.Request, cancellationToken)
                    .ConfigureAwait(false);

                return response.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<ChargifyProAddonModel> HandleAsync(ChargifyProAddonCommand<ChargifyProAddonChangeRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // The ETag from the identifier is sent with the change, and a 412 reply maps to
                // OptimisticConcurrencyException when the body names no known type; a null command
                // sends nulls for id, ETag and request.
                var response = await autoWebClient
                    .ChangeAsync(command?.Identifier?.Id, command?.Identifier?.ETag, command?.Request, cancellationToken)
                    .ConfigureAwait(false);

                return response.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
    }
}
