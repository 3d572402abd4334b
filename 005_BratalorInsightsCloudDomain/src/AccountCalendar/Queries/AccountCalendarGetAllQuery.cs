/*
 * Filters and paging for listing account calendars. It takes an optional list of ids, an optional
 * nullable IcsFileDirty flag and page parameters, and is tagged with the AccountCalendars
 * identifier kind.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Queries
{
	[Identifier("AccountCalendars")]
	public class AccountCalendarGetAllQuery
	{
		public IEnumerable<string> Ids { get; set; }
		public bool? IcsFileDirty { get; set; }
		public PageParametersModel PageParameters { get; set; }
	}
}
