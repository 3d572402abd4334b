/*
 * Turns a sequence of an account's monthly count models into a spreadsheet returned as bytes. The
 * account and program ids are passed alongside the rows.
 */
using System.Collections.Generic;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Models;

namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Infrastructure
{
    public interface IAccountMonthlyScanCountExcelWriter
    {
        byte[] GetFileAsBytes(IEnumerable<AccountMonthlyScanCountModel> monthlyScanCounts, string accountId, string programId);
    }
}
