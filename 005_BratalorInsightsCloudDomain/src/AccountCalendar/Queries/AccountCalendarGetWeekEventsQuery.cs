/*
 * Parameters for reading one calendar's events over a week. Id, WeekId and TimeZoneId are
 * Required, and AssociateIds is an optional list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Queries
{
	public class AccountCalendarGetWeekEventsQuery
	{
		[Required]
		public string Id { get; set; }
		[Required]
		public string WeekId { get; set; }
		[Required]
		public string TimeZoneId { get; set; }
		public IEnumerable<string> AssociateIds { get; set; }
	}
}
