/*
 * Adapts the Insights import client interface onto a generated HTTP client, one HandleAsync
 * overload per query or command. Each overload maps its input to the generated call's arguments,
 * awaits the call and unwraps Result from the response. The list overload also takes its
 * continuation token from a response header. Exceptions never escape raw: each is passed to the
 * inherited domainExceptionMapper and its result is thrown.
 */
using Newtonsoft.Json.Converters;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Queries;
using Bratalor.Central.WebClient.Domain.SubscriptionInsightsImport;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.SubscriptionInsightsImport
{
    public class SubscriptionInsightsImportWebClient : BaseWebClient, ISubscriptionInsightsImportWebClient
    {
        /// <summary>
        /// Set once in the constructor; all four handlers send through this same client.
        /// </summary>
        private SubscriptionInsightsImportsClient autoWebClient;

        public SubscriptionInsightsImportWebClient(System.Net.Http.HttpClient httpClient, System.Collections.Generic.IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new SubscriptionInsightsImportsClient(httpClient);
            // Both converters are added before any request, so every call through autoWebClient
            // uses them; StringEnumConverter handles enums by name.
            autoWebClient.JsonSerializerSettings.Converters.Add(new AggregateEventModelJsonConverter());
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<SubscriptionInsightsImportModel> HandleAsync(SubscriptionInsightsImportGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Headers are dropped and only the deserialized Result is returned.
                return (await autoWebClient.GetByIdAsync(query.Id, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (System.Exception ex)
            {
                // Whatever is caught, cancellation included, is rethrown as the mapper's
                // exception.
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<SubscriptionInsightsImportModel>> HandleAsync(SubscriptionInsightsImportGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Missing filters are sent as null, and Status is turned into a string only when
                // it has a value. MaxItemCount and ContinuationToken come from PageParameters, or
                // are null without it.
                var response = await autoWebClient.GetAllAsync(query?.CustomerId, query?.CreatedOnOrAfter, query?.CreatedBefore, query?.ModifiedOnOrAfter, query?.ModifiedBefore, query.Status.HasValue ? query.Status.ToString() : null, query?.InsightsAccountId, query?.SearchText, query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
                // The token for the following page is taken from the continuation-token header,
                // not from the body.
                return new PagedResult<SubscriptionInsightsImportModel>()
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

        public async Task<SubscriptionInsightsImportModel> HandleAsync(SubscriptionInsightsImportCommand<SubscriptionInsightsImportAddRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Add sends just the identifier's Id; the command's Request plays no part.
                return (await autoWebClient.AddAsync(command?.Identifier?.Id, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (System.Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<SubscriptionInsightsImportModel> HandleAsync(SubscriptionInsightsImportCommand<SubscriptionInsightsImportRerunRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Rerun forwards the Id, the ETag and the request payload together.
                return (await autoWebClient.RerunAsync(command.Identifier?.Id, command.Identifier?.ETag, command?.Request, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (System.Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
    }
}
