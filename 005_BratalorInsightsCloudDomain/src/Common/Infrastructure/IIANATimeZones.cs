/*
 * Resolves a time zone id to a TimeZoneInfo, and validates an id without returning anything.
 */
using System;

#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface IIANATimeZones
    {
        TimeZoneInfo GetWindowsTimeZone(string timeZoneId);
        void ValidateId(string timeZoneId);
    }
}
