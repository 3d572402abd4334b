/*
 * Read side for account calendars. It serves single calendars, paged calendars or ids, and derived
 * week and month views.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Queries
{
    public interface IAccountCalendarQueryHandler
    {
        Task<AccountCalendarModel>
            HandleAsync(AccountCalendarGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AccountCalendarModel>>
            HandleAsync(AccountCalendarGetAllQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<string>>
            HandleAsync(AccountCalendarGetAllIdsQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The week-events, month-days and week-time-slots queries all return plain sequences
        /// rather than pages.
        /// </summary>
        Task<IEnumerable<AccountCalendarEventModel>>
            HandleAsync(AccountCalendarGetWeekEventsQuery query, CancellationToken cancellationToken = default);

        Task<IEnumerable<AccountCalendarDayModel>>
            HandleAsync(AccountCalendarGetMonthDaysQuery query, CancellationToken cancellationToken = default);

        Task<IEnumerable<AccountCalendarDayWithTimeSlotsModel>>
            HandleAsync(AccountCalendarGetWeekTimeSlotsQuery query, CancellationToken cancellationToken = default);
    }
}
