/*
 * Reads sessions for one clinic id. It returns start times for all sessions or for a date window,
 * or full session responses for a given window when more than the start time is needed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bratalor.Pro.WebClient.Domain.Session.Models;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Infrastructure
{
    public interface IProSessionReader
    {
        Task<IEnumerable<DateTimeOffset>> GetAllProSessionStartDatesAsync(string proClinicId);
        Task<IEnumerable<DateTimeOffset>> GetAllProSessionStartDatesAsync(string proClinicId, DateTime createdStartDate, DateTime createdEndDate);
        Task<IEnumerable<SessionResponse>> GetProSessionsForGivenPeriodAsync(string proClinicId, DateTime createdStartDate, DateTime createdEndDate);
    }
}
