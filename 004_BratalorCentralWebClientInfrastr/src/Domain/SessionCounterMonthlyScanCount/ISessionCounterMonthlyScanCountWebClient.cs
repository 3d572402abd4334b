/*
 * Reads monthly scan counts with the same three calls as the per-account client: get by id, list
 * within date filters, or export an Excel file as a byte array. No overload accepts a cancellation
 * token.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Exceptions;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Queries;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Models;
using System.Threading;

namespace Bratalor.Central.WebClient.Domain.SessionCounterMonthlyScanCount
{
    /// <summary>
    /// What SessionCounterMonthlyScanCountWebClient answers over HTTP.
    /// </summary>
    public interface ISessionCounterMonthlyScanCountWebClient
    {
        Task<MonthlyScanCountModel> HandleAsync(MonthlyScanCountGetByIdQuery query);

        Task<IEnumerable<MonthlyScanCountModel>> HandleAsync(MonthlyScanCountGetAllWithDateFiltersQuery query);

        Task<byte[]> HandleAsync(MonthlyScanCountGetExcelFileQuery query);
    }
}
