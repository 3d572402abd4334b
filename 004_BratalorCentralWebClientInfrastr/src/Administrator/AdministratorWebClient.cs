/*
 * Adapts the administrator domain queries and commands to calls on a generated HTTP client, so
 * callers of IAdministratorWebClient work with domain objects rather than HTTP responses. Each
 * HandleAsync overload unpacks its query or command into the generated client's positional
 * arguments, awaits the call and returns the response body. The paged overloads also take the
 * continuation token from the response headers. Any exception raised inside a handler goes to the
 * inherited exception mapper, and the mapped exception is thrown in its place.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Administrator.Commands;
using Bratalor.Central.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Administrator.Models;
using Bratalor.Central.Cloud.Domain.Administrator.Queries;
using Bratalor.Central.WebClient.Domain.Administrator;
using System.Net.Http;
using Bratalor.Central.WebClient.Domain.Administrator.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using Newtonsoft.Json.Converters;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Central.WebClient.Infrastructure.Administrator
{
    public class AdministratorWebClient
        : BaseWebClient
        , IAdministratorWebClient
    {
        /// <summary>
        /// The generated client that makes the HTTP calls and does the JSON work. It is created
        /// once per instance and shared by every handler below.
        /// </summary>
        private AdministratorsClient autoWebClient;

        /// <summary>
        /// assemblyNames is passed straight to the base class, which supplies the
        /// domainExceptionMapper used by every handler.
        /// </summary>
        public AdministratorWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames)
            : base(assemblyNames)
        {
            // The converters are added to this client's own JsonSerializerSettings right after it
            // is built, so they apply to every request and response this instance handles.
            autoWebClient = new AdministratorsClient(httpClient);
            //Handle all inherited/derived event objects 
            autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
            //Make sure to parse all flag enums to string value to support flag combinations
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        /// <summary>
        /// query.Id is read without a null check, so a null query raises a NullReferenceException
        /// inside the try block and is mapped like any other failure.
        /// </summary>
        public async Task<AdministratorModel> HandleAsync(AdministratorGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                // The original exception is replaced by whatever the mapper returns, so callers
                // only see the mapped exception.
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Every filter is read with ?., so a null query or null PageParameters sends null for each
        /// argument instead of throwing.
        /// </summary>
        public async Task<PagedResult<AdministratorModel>> HandleAsync(AdministratorGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // Roles is flattened to one comma-separated string before the call. A first call
                // with MaxItemCount 50 and a null token fetches the first page. The token returned
                // below is then passed back in PageParameters.ContinuationToken to fetch the next
                // page.
                var result = await autoWebClient.GetAllAsync(query?.Archived, query?.SearchText, ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Roles), query?.UserId, query?.Email, query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
                // Items comes from the response body, while ContinuationToken comes from the
                // "continuation-token" response header, so paging state travels outside the JSON
                // payload.
                return new PagedResult<AdministratorModel>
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
        /// The query object is not read at all; only the cancellation token is passed on to the
        /// generated call.
        /// </summary>
        public async Task<AdministratorModel> HandleAsync(AdministratorGetByCurrentUserQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.GetByCurrentUserAsync(cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        /// <summary>
        /// Paged the same way as GetAll, with the next token read from the same response header.
        /// </summary>
        public async Task<PagedResult<AggregateEventModel>> HandleAsync(AdministratorGetAllEventsQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.GetAllEventsAsync(query?.Id, query?.OrderReversed, query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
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

        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(AdministratorGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // The parameters come from the nested Query object, so a null Query sends nulls
                // just as a null outer query does.
                var result = await autoWebClient.GetAllEventsWithDetailsAsync(query?.Query?.Id, query?.Query?.OrderReversed, query?.Query?.PageParameters?.MaxItemCount, query?.Query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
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
        /// Only command.Request is sent, because a create has no Identifier to pass.
        /// </summary>
        public async Task<AdministratorModel> HandleAsync(AdministratorCommand<AdministratorCreateRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await autoWebClient.CreateAsync(command?.Request, cancellationToken).ConfigureAwait(false);
                return result.Result;
            }
            catch (Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<AdministratorModel> HandleAsync(AdministratorCommand<AdministratorChangeRequest> command, CancellationToken cancellationToken = default)
        {
            try
            {
                // The id and ETag from command.Identifier are sent together with the change
                // request, and the model in the response body is returned.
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
