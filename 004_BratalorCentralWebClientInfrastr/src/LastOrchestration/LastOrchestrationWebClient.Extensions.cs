/*
 * Reads the latest-orchestration list from the remote API through an inner HTTP client and returns
 * it unchanged. One method serves both the web-client interface and the query-handler interface.
 * Failures, cancellation included, are rethrown after the base class's domainExceptionMapper
 * converts them.
 */
namespace Bratalor.Central.WebClient.Infrastructure.LastOrchestration
{
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using Newtonsoft.Json.Converters;
    using ZettaVision.CloudCore.Domain.LastOrchestration.Models;
    using ZettaVision.CloudCore.Domain.LastOrchestration.Queries;
    using Bratalor.Central.WebClient.Domain.LastOrchestration;
    using Bratalor.Central.WebClient.Infrastructure.Common;

    public class LastOrchestrationWebClient : BaseWebClient, ILastOrchestrationWebClient, ILastOrchestrationQueryHandler
    {
        private LastOrchestrationsClient autoWebClient;

        public LastOrchestrationWebClient(HttpClient httpClient, IEnumerable<string> assemblyNames) : base(assemblyNames)
        {
            this.autoWebClient = new LastOrchestrationsClient(httpClient);
            // Enum values are written and read as names instead of numbers for every call this
            // client makes.
            this.autoWebClient.JsonSerializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<IEnumerable<LastOrchestrationModel>> HandleAsync(LastOrchestrationGetAllQuery query, CancellationToken cancellationToken = default)
        {
            try
            {
                // No take limit is passed, so every entry comes back.
                var response = await this.autoWebClient.GetAllAsync(
                    query?.PastWarningThreshold,
                    take: null,
                    cancellationToken: cancellationToken).ConfigureAwait(false);

                return response.Result;
            }
            catch (System.Exception ex)
            {
                throw this.domainExceptionMapper.Map(ex);
            }
        }
    }
}
