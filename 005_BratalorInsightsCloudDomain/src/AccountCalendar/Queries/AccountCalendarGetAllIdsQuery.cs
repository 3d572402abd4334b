/*
 * Holds a single AccountCalendarGetAllQuery, so it takes that query's filters and paging as its
 * own.
 */
namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Queries
{
	public class AccountCalendarGetAllIdsQuery
	{
		public AccountCalendarGetAllQuery Query { get; set; }
	}
}
