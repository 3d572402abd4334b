/*
 * Reads account-level monthly scan counts from the host's session counter routes. These sit under
 * sessioncounter/ rather than central/ but use the same CentralApiClient helpers. Every call is
 * keyed by programId and accountId together. The two JSON calls return models in a
 * SwaggerResponse. The Excel call goes through PostFileAsync and returns a FileResponse instead of
 * a parsed model.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Bratalor.Central.WebClient.Infrastructure.Common;
using System.IO;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Exceptions;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Models;

namespace Bratalor.Central.WebClient.Infrastructure.SessionCounterAccountMonthlyScanCount
{
    /// <summary>
    /// The HTTP calls of SessionCounterAccountMonthlyScanCountWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class SessionCounterAccountMonthlyScanCountsClient : CentralApiClient
    {
        public SessionCounterAccountMonthlyScanCountsClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// All three keys go into the body side by side, so the lookup needs the program and
        /// account as well as the id.
        /// </summary>
        public Task<SwaggerResponse<AccountMonthlyScanCountModel>> GetByIdAsync(string programId, string accountId, string id, CancellationToken cancellationToken = default) =>
            PostAsync<AccountMonthlyScanCountModel>("sessioncounter/AccountMonthlyScanCount/AccountMonthlyScanCountGetByIdQuery", new { ProgramId = programId, AccountId = accountId, Id = id }, cancellationToken);

        /// <summary>
        /// There is no paging here. The result is an IEnumerable, narrowed only by the optional
        /// StartMonthStartDate and EndMonthStartDate, which are sent as null when not given.
        /// </summary>
        public Task<SwaggerResponse<IEnumerable<AccountMonthlyScanCountModel>>> GetAllAsync(string programId, string accountId, DateTime? startMonthStartDate, DateTime? endMonthStartDate, CancellationToken cancellationToken = default) =>
            PostAsync<IEnumerable<AccountMonthlyScanCountModel>>("sessioncounter/AccountMonthlyScanCount/AccountMonthlyScanCountGetAllWithDateFiltersQuery", new { ProgramId = programId, AccountId = accountId, StartMonthStartDate = startMonthStartDate, EndMonthStartDate = endMonthStartDate }, cancellationToken);

        /// <summary>
        /// The body holds only ProgramId and AccountId, with no date range.
        /// </summary>
        public Task<FileResponse> GetExcelFileAsync(string programId, string accountId, CancellationToken cancellationToken = default) =>
            PostFileAsync("sessioncounter/AccountMonthlyScanCount/AccountMonthlyScanCountGetExcelFileQuery", new { ProgramId = programId, AccountId = accountId }, cancellationToken);
    }
}
