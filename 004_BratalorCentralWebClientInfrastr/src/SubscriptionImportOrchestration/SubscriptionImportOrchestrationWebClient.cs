/*
 * Adapts the subscription import orchestration client interface onto a generated HTTP client. Each
 * HandleAsync overload pulls the values it needs from a sequential orchestration query or command,
 * awaits the generated call and returns its Result. Listing reads its paging token from a response
 * header. Every exception is replaced by the inherited domainExceptionMapper's result.
 */
using Newtonsoft.Json.Converters;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Models;
using Bratalor.Central.WebClient.Domain.SubscriptionImportOrchestration;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.SubscriptionImportOrchestration
{
    public class SubscriptionImportOrchestrationWebClient : BaseWebClient, ISubscriptionImportOrchestrationWebClient
    {
        /// <summary>
        /// Created in the constructor and reused for all four calls.
        /// </summary>
        private SubscriptionImportOrchestrationsClient autoWebClient;

        public SubscriptionImportOrchestrationWebClient(System.Net.Http.HttpClient httpClient, System.Collections.Generic.IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            autoWebClient = new SubscriptionImportOrchestrationsClient(httpClient);
            // Only the enum converter is registered here, so enums travel by name.
            autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<SubscriptionImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // IncludeHistory is passed through with the Id; headers are discarded and only
                // Result is returned.
                return (await autoWebClient.GetByIdAsync(query.Id, query.IncludeHistory, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (System.Exception ex)
            {
                // Any failure, cancellation included, is rethrown as the mapper's exception.
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<PagedResult<SubscriptionImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // The Statuses list is flattened into one comma-separated string, so a list of two
                // statuses becomes a single value with a comma between them. Date bounds and
                // paging values go out as given, or as null when missing.
                var response = await autoWebClient.GetAllAsync(query?.CreatedAfter, query?.CreatedBefore, ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(query?.Statuses), query?.PageParameters?.MaxItemCount, query?.PageParameters?.ContinuationToken, cancellationToken).ConfigureAwait(false);
                // The next-page token is read from the continuation-token header rather than the
                // body.
                return new PagedResult<SubscriptionImportOrchestrationModel>()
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

        public async Task<SubscriptionImportOrchestrationModel> HandleAsync(SubscriptionImportOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationCreateRequest<SubscriptionImportCreateInputModel>> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Only the create request's Input model is sent; a null command or request passes
                // null.
                return (await autoWebClient.CreateAsync(command?.Request?.Input, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (System.Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }

        public async Task<SubscriptionImportOrchestrationModel> HandleAsync(SubscriptionImportOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Terminate needs just the identifier's Id; no ETag or body goes with it.
                return (await autoWebClient.TerminateAsync(command.Identifier.Id, cancellationToken).ConfigureAwait(false)).Result;
            }
            catch (System.Exception ex)
            {
                throw domainExceptionMapper.Map(ex);
            }
        }
    }
}
