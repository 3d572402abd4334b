/*
 * Returns session start times for one account id, either all of them or within a created-date
 * window. The results are DateTimeOffset, while the window bounds are plain DateTime.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Infrastructure
{
    public interface ICompassSessionReader
    {
        Task<IEnumerable<DateTimeOffset>> GetAllCompassSessionStartDatesAsync(string compassAccountId);
        Task<IEnumerable<DateTimeOffset>> GetAllCompassSessionStartDatesAsync(string compassAccountId, DateTime createdStartDate, DateTime createdEndDate);
    }
}
