/*
 * Converts between UTC and a zone's wall-clock time while enforcing DateTime.Kind. ConvertToUtc
 * needs Unspecified input and ConvertToLocal needs Utc input. Local results are reset to
 * Unspecified so they can be passed straight back into ConvertToUtc.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Common
{
// See https://stackoverflow.com/questions/7908343/list-of-timezone-ids-for-use-with-findtimezonebyid-in-c#7909287 for time zone info
public static class TimeZoneConverter
{
public static DateTime ConvertToUtc(DateTime localDateTime, TimeZoneInfo timeZoneInfo)
{
if (localDateTime.Kind != DateTimeKind.Unspecified)
{
throw new ArgumentException("localDateTime Kind must be Unspecified");
}

return TimeZoneInfo.ConvertTimeToUtc(localDateTime, timeZoneInfo);
}

public static DateTime ConvertToLocal(DateTime utcDateTime, TimeZoneInfo timeZoneInfo)
{
if (utcDateTime.Kind != DateTimeKind.Utc)
{
throw new ArgumentException("utcDateTime Kind must be Utc");
}

var result = TimeZoneInfo.ConvertTimeFromUtc(utcDateTime, timeZoneInfo);
if (result.Kind != DateTimeKind.Unspecified)
{
result = DateTime.SpecifyKind(result, DateTimeKind.Unspecified);
}

return result;
}
}
}
