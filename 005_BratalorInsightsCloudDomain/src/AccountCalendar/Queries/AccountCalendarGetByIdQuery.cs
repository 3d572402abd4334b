/*
 * Selects one account calendar by Id, which carries the AccountCalendars identifier kind.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Queries
{
	public class AccountCalendarGetByIdQuery
	{
		[Identifier("AccountCalendars")]
		public string Id { get; set; }
	}
}
