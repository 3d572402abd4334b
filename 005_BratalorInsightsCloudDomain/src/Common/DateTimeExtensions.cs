/*
 * Moves a date back to midnight on the Sunday of its week, or on the first of its month.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Common
{
public static class DateTimeExtensions
{
public static DateTime StartOfWeek(this DateTime dateTime)
{
// A Wednesday gives (7 + 3) % 7 = 3, so three days are subtracted; a Sunday gives 0.
var diff = (7 + (dateTime.DayOfWeek - DayOfWeek.Sunday)) % 7;
return dateTime.AddDays(-1 * diff).Date;
}

public static DateTime StartOfMonth(this DateTime dateTime)
{
return new DateTime(dateTime.Year, dateTime.Month, 1, 0, 0, 0, dateTime.Kind);
}
}
}
