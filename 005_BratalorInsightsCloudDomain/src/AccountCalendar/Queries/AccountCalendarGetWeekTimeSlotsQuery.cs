/*
 * Parameters for reading a week of time slots. Id, WeekId, TimeZoneId and TypeId are Required, and
 * RescheduleAppointmentId and AssociateIds may be null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Queries
{
	public class AccountCalendarGetWeekTimeSlotsQuery
	{
		[Required]
		public string Id { get; set; }
		[Required]
		public string WeekId { get; set; }
		[Required]
		public string TimeZoneId { get; set; }
		[Required]
		public string TypeId { get; set; }
		/// <summary>
		/// Required cannot reject a plain bool, so a missing IsClient arrives as false.
		/// </summary>
		[Required]
		public bool IsClient { get; set; }
		public string RescheduleAppointmentId { get; set; }
		public IEnumerable<string> AssociateIds { get; set; }
	}
}
