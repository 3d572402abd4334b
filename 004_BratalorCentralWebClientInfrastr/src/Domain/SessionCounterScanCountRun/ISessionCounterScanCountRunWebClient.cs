/*
 * Handles scan count runs: fetch one by id, page through all runs, create a run, or cancel one.
 * The create request comes from the session counter domain, while the cancel request is the shared
 * RunCancelRequest. Both are wrapped in ScanCountRunCommand, and no overload takes a cancellation
 * token.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.ScanCountRun.Exceptions;
using Bratalor.SessionCounter.Domain.ScanCountRun.Queries;
using Bratalor.SessionCounter.Domain.ScanCountRun.Commands;
using Bratalor.SessionCounter.Domain.ScanCountRun.Commands.Requests;
using Bratalor.SessionCounter.Domain.ScanCountRun.Models;
using ZettaVision.CloudCore.Domain.Run.Commands.Requests;
using System.Threading;

namespace Bratalor.Central.WebClient.Domain.SessionCounterScanCountRun
{
    /// <summary>
    /// What SessionCounterScanCountRunWebClient answers over HTTP.
    /// </summary>
    public interface ISessionCounterScanCountRunWebClient
    {
        Task<ScanCountRunModel> HandleAsync(ScanCountRunGetByIdQuery query);

        Task<PagedResult<ScanCountRunModel>> HandleAsync(ScanCountRunGetAllQuery query);

        Task<ScanCountRunModel> HandleAsync(ScanCountRunCommand<ScanCountRunCreateRequest> command);

        Task<ScanCountRunModel> HandleAsync(ScanCountRunCommand<RunCancelRequest> command);
    }
}
