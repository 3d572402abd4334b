/*
 * Maps an IANA zone id to a TimeZoneInfo and checks ids.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.Common.Infrastructure;

public interface IIANATimeZones
{
    TimeZoneInfo GetWindowsTimeZone(string timeZoneId);
    void ValidateId(string timeZoneId);
}
