/*
 * Adapts the Insights import client interface onto a generated HTTP client: each HandleAsync
 * overload unpacks its query or command into call arguments, awaits the call and returns the
 * response's Result. The list call also reads its next-page token from a response header. Every
 * exception raised along the way is replaced by what the inherited domainExceptionMapper returns
 * for it.
 */
using Newtonsoft.Json.Converters;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Queries;
using Bratalor.Central.WebClient.Domain.SubscriptionCompassImport;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.SubscriptionCompassImport
{
    public class SubscriptionCompassImportWebClient : BaseWebClient, ISubscriptionCompassImportWebClient
    {
        /// <summary>
        /// Built once in the constructor and shared by every call on this instance.
        /// </summary>
        private SubscriptionCompassImportsClient autoWebClient;

        public SubscriptionCompassImportWebClient(System.Net.Http.HttpClient httpClient, System.Collections.Generic.IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new SubscriptionCompassImportsClient(httpClient);
            // Registered before any request, so every call serializes with them;
            // StringEnumConverter writes and reads enums by name.
            autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<SubscriptionCompassImportModel> HandleAsync(SubscriptionCompassImportGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Only the body's Result is returned; response headers are dropped.
                return (await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (System.Exception ex)
            {
                // Any failure, cancellation included, surfaces as the mapper's exception instead
                // of the raw client one.
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<SubscriptionCompassImportModel>> HandleAsync(SubscriptionCompassImportGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Unset filters go out as null, and Status becomes a string only when it has a
                // value. Paging values come from PageParameters and are null when it is absent.
                var response = await autoWebClient.GetAllAsync(query?.CustomerId, query?.CreatedOnOrAfter, query?.CreatedBefore, query?.ModifiedOnOrAfter, query?.ModifiedBefore, query.Status.HasValue ? query.Status.ToString() : null, query?.CompassAccountId, query?.SearchText, query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
                // The next-page token comes from the continuation-token header, not the body;
                // callers pass it back in PageParameters.
                return new PagedResult<SubscriptionCompassImportModel>()
                {
                    Items = response.Result,
                    ContinuationToken = HttpHeaderReader.GetValue(response.Headers, "continuation-token")
                };
            }
            catch (System.Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<SubscriptionCompassImportModel> HandleAsync(SubscriptionCompassImportCommand<SubscriptionCompassImportAddRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Only the identifier's Id is sent; the command's Request is not used.
                return (await autoWebClient.AddAsync(command?.Identifier?.Id, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (System.Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<SubscriptionCompassImportModel> HandleAsync(SubscriptionCompassImportCommand<SubscriptionCompassImportRerunRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Rerun sends the Id, the ETag and the request payload together in one call.
                return (await autoWebClient.RerunAsync(command.Identifier?.Id, command.Identifier?.ETag, command?.Request, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (System.Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
    }
}
