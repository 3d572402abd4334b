/*
 * Turns monthly count models into a spreadsheet returned as bytes. Unlike the account writer, it
 * takes no account or program argument.
 */
using System.Collections.Generic;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Models;

namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Infrastructure
{
    public interface IMonthlyScanCountExcelWriter
    {
        byte[] GetFileAsBytes(IEnumerable<MonthlyScanCountModel> monthlyScanCounts);
    }
}
