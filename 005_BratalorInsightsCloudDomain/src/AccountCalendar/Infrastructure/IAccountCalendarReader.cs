/*
 * Storage-side read contract for calendars: one calendar by id, or a paged list. The calendar
 * query handler declares these same two queries with the same return types.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Models;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Infrastructure
{
    public interface IAccountCalendarReader
    {
        Task<AccountCalendarModel>
            HandleAsync(AccountCalendarGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AccountCalendarModel>>
            HandleAsync(AccountCalendarGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
