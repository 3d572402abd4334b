/*
 * Parameters for a month-of-days calendar lookup. The calendar Id, MonthId and TimeZoneId are
 * Required, while TypeId, RescheduleAppointmentId and AssociateIds may be left null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Queries
{
	public class AccountCalendarGetMonthDaysQuery
	{
		[Required]
		public string Id { get; set; }
		[Required]
		public string MonthId { get; set; }
		[Required]
		public string TimeZoneId { get; set; }
		/// <summary>
		/// Required never rejects a non-nullable bool, so an omitted IsClient simply arrives as
		/// false.
		/// </summary>
		[Required]
		public bool IsClient { get; set; }
		public string TypeId { get; set; }
		public string RescheduleAppointmentId { get; set; }
		public IEnumerable<string> AssociateIds { get; set; }
	}
}
