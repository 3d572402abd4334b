/*
 * Reads program-wide monthly scan counts from the host's sessioncounter/ routes through
 * CentralApiClient's helpers. It has the same shape as the account-level client but is keyed by
 * programId alone. Lookups and the date-filtered listing return models in a SwaggerResponse, and
 * the Excel export returns a FileResponse from PostFileAsync.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System.IO;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Exceptions;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Queries;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Models;

namespace Bratalor.Central.WebClient.Infrastructure.SessionCounterMonthlyScanCount
{
    /// <summary>
    /// The HTTP calls of SessionCounterMonthlyScanCountWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class SessionCounterMonthlyScanCountsClient : CentralApiClient
    {
        public SessionCounterMonthlyScanCountsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        public Task<SwaggerResponse<MonthlyScanCountModel>> GetByIdAsync(string programId, string id, CancellationToken cancellationToken = default) =>
            PostAsync<MonthlyScanCountModel>("sessioncounter/MonthlyScanCount/MonthlyScanCountGetByIdQuery", new { ProgramId = programId, Id = id }, cancellationToken);

        /// <summary>
        /// Both month bounds are optional and are sent as null when absent. The listing is unpaged
        /// and comes back as an IEnumerable.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<MonthlyScanCountModel>>> GetAllAsync(string programId, DateTime? startMonthStartDate, DateTime? endMonthStartDate, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<MonthlyScanCountModel>>("sessioncounter/MonthlyScanCount/MonthlyScanCountGetAllWithDateFiltersQuery", new { ProgramId = programId, StartMonthStartDate = startMonthStartDate, EndMonthStartDate = endMonthStartDate }, cancellationToken);

        /// <summary>
        /// Only ProgramId goes into the body.
        /// </summary>
        public Task<FileResponse> GetExcelFileAsync(string programId, CancellationToken cancellationToken = default) =>
            PostFileAsync("sessioncounter/MonthlyScanCount/MonthlyScanCountGetExcelFileQuery", new { ProgramId = programId }, cancellationToken);
    }
}
