/*
 * Gives read-only access to per-account monthly scan counts: one record by id, a list within date
 * filters, or the same data as an Excel file returned as a byte array. No overload takes a
 * CancellationToken, so a call cannot be cancelled through this contract.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Exceptions;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Models;
using System.Threading;

namespace Bratalor.Central.WebClient.Domain.SessionCounterAccountMonthlyScanCount
{
    /// <summary>
    /// What SessionCounterAccountMonthlyScanCountWebClient answers over HTTP.
    /// </summary>
    public interface ISessionCounterAccountMonthlyScanCountWebClient
    {
        Task<AccountMonthlyScanCountModel> HandleAsync(AccountMonthlyScanCountGetByIdQuery query);

        Task<IEnumerable<AccountMonthlyScanCountModel>> HandleAsync(AccountMonthlyScanCountGetAllWithDateFiltersQuery query);

        Task<byte[]> HandleAsync(AccountMonthlyScanCountGetExcelFileQuery query);
    }
}
