/*
 * Drives scan count runs on the host's sessioncounter/ routes through CentralApiClient. It can
 * fetch one run, list runs page by page, start a run and cancel one. Queries post anonymous
 * bodies, while create and cancel build theirs with Command. Each call returns the run model, or a
 * collection of it, inside a SwaggerResponse.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.ScanCountRun.Exceptions;
using Bratalor.SessionCounter.Domain.ScanCountRun.Queries;
using Bratalor.SessionCounter.Domain.ScanCountRun.Commands;
using Bratalor.SessionCounter.Domain.ScanCountRun.Commands.Requests;
using Bratalor.SessionCounter.Domain.ScanCountRun.Models;
using ZettaVision.CloudCore.Domain.Run.Commands.Requests;

namespace Bratalor.Central.WebClient.Infrastructure.SessionCounterScanCountRun
{
    /// <summary>
    /// The HTTP calls of SessionCounterScanCountRunWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class SessionCounterScanCountRunsClient : CentralApiClient
    {
        public SessionCounterScanCountRunsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        public Task<SwaggerResponse<ScanCountRunModel>> GetByIdAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<ScanCountRunModel>("sessioncounter/ScanCountRun/ScanCountRunGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// The only filter is paging, nested as PageParameters. A null maxItemCount and a null
        /// continuationToken are sent as they are.
        /// </summary>
        public Task<SwaggerResponse<ICollection<ScanCountRunModel>>> GetAllAsync(int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<ScanCountRunModel>>("sessioncounter/ScanCountRun/ScanCountRunGetAllQuery", new { PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Creating needs no identity, so Command gets null first and the caller's request second.
        /// </summary>
        public Task<SwaggerResponse<ScanCountRunModel>> CreateAsync(ScanCountRunCreateRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<ScanCountRunModel>("sessioncounter/ScanCountRun/ScanCountRunCreateRequest", Command(null, request), cancellationToken);

        /// <summary>
        /// Posts to the generic RunCancelRequest route under ScanCountRun rather than a
        /// ScanCountRun-prefixed one. It sends Id alone, with no request data or ETag.
        /// </summary>
        public Task<SwaggerResponse<ScanCountRunModel>> CancelAsync(string id, CancellationToken cancellationToken = default) =>
            PostAsync<ScanCountRunModel>("sessioncounter/ScanCountRun/RunCancelRequest", Command(new { Id = id }, null), cancellationToken);
    }
}
