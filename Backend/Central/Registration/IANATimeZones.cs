/*
 * Validates IANA time zone ids and turns them into TimeZoneInfo objects, preferring the matching
 * Windows zone where this machine has one.
 */
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;

namespace Backend.Central.Registration;

/// <summary>IANA time zone ids (America/Denver, ...) through .NET's own time zone data.</summary>
public class IANATimeZones : IIANATimeZones
{
    /// <summary>
    /// Validation comes first, so a bad id throws ArgumentException before any lookup. The IANA
    /// zone is then looked up, and its Windows id is tried. The IANA zone itself is returned when
    /// there is no mapping or the Windows zone is missing here.
    /// </summary>
    public TimeZoneInfo GetWindowsTimeZone(string timeZoneId)
    {
        ValidateId(timeZoneId);
        var zone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
        return TimeZoneInfo.TryConvertIanaIdToWindowsId(zone.Id, out var windowsId) && TryFind(windowsId) is { } windows ? windows : zone;
    }

    /// <exception cref="ArgumentException">Not an IANA time zone id.</exception>
    public void ValidateId(string timeZoneId)
    {
        // && binds tighter than ||, so null or empty always fails, and "UTC" passes even when
        // conversion fails.
        if (string.IsNullOrEmpty(timeZoneId) || !TimeZoneInfo.TryConvertIanaIdToWindowsId(timeZoneId, out _) && timeZoneId != "UTC")
            throw new ArgumentException($"{timeZoneId} is not a time zone id.", nameof(timeZoneId));
    }

    /// <summary>
    /// Returns null instead of throwing, so that GetWindowsTimeZone can fall back.
    /// </summary>
    private static TimeZoneInfo TryFind(string id)
    {
        try
        {
            return TimeZoneInfo.FindSystemTimeZoneById(id);
        }
        catch (TimeZoneNotFoundException)
        {
            return null;
        }
    }
}
