/*
 * Write side for account calendars. It adds a calendar, updates the calendar's ICS file, and
 * changes the ICS file's dirty flag.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands
{
    public interface IAccountCalendarCommandHandler
    {
        Task<AccountCalendarModel>
            HandleAsync(AccountCalendarCommand<AccountCalendarAddRequest> command,
                CancellationToken cancellationToken = default);

        Task<AccountCalendarModel>
            HandleAsync(AccountCalendarCommand<AccountCalendarUpdateIcsFileRequest> command,
                CancellationToken cancellationToken = default);

        /// <summary>
        /// Unlike the other two overloads, this one returns a bare Task. Callers get no updated
        /// model back and must query if they need one.
        /// </summary>
        Task
            HandleAsync(AccountCalendarCommand<AccountCalendarChangeIcsFileDirtyRequest> command,
                CancellationToken cancellationToken = default);
    }
}
