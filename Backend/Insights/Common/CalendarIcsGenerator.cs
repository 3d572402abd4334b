/*
 * Builds an iCalendar file as UTF-8 bytes from appointments. It writes a fixed calendar header,
 * then one VEVENT block per kept appointment with times in UTC, then the closing line. A single
 * appointment goes through the list form.
 */
using System.Text;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;

namespace Backend.Insights.Common;

/// <summary>An iCalendar (RFC 5545) file with one event per appointment that is not archived.</summary>
public class CalendarIcsGenerator : ICalendarIcsGenerator
{
    /// <summary>
    /// Wraps the single appointment in an array so both overloads produce the same calendar layout.
    /// </summary>
    public byte[] GetAsBytes(AppointmentWithDetailsModel appointmentsWithDetails) => GetAsBytes(new[] { appointmentsWithDetails });

    public byte[] GetAsBytes(IEnumerable<AppointmentWithDetailsModel> appointmentsWithDetails)
    {
        // Every line ends with CRLF, the line break the iCalendar format prescribes.
        var ics = new StringBuilder("BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//Insights//Appointments//EN\r\nCALSCALE:GREGORIAN\r\n");
        // Null entries, entries without an appointment, and archived appointments are dropped. If
        // none are left, the result is a calendar holding only the header and the END line.
        foreach (var details in appointmentsWithDetails.Where(d => d?.Appointment != null && !d.Appointment.Archived))
        {
            var appointment = details.Appointment;
            // The client part is left out when the client, its person info or its name is missing.
            var client = details.Client?.PersonInfo?.Name == null ? null : FullNameCalculator.GetFullName(details.Client.PersonInfo.Name);
            // Empty parts are dropped before joining. A type named "Checkup" with no client gives
            // "Checkup", and with neither the summary is empty.
            var summary = string.Join(" - ", new[] { details.Type?.Name, client }.Where(s => !string.IsNullOrEmpty(s)));
            // The UID combines account and appointment id, so the same appointment keeps the same
            // UID across exports. DTSTAMP falls back to the current time when no last-modified
            // date is recorded.
            ics.Append("BEGIN:VEVENT\r\n")
                .Append($"UID:{appointment.AccountId}-{appointment.Id}\r\n")
                .Append($"DTSTAMP:{Format(appointment.AggregateInfo?.LastModifiedDate ?? DateTime.UtcNow)}\r\n")
                .Append($"DTSTART:{Format(appointment.StartDate)}\r\n")
                .Append($"DTEND:{Format(appointment.EndDate)}\r\n")
                .Append($"SUMMARY:{Escape(summary)}\r\n");
            // Only the type's description is used; the appointment itself adds none.
            if (!string.IsNullOrEmpty(details.Type?.Description))
                ics.Append($"DESCRIPTION:{Escape(details.Type.Description)}\r\n");
            ics.Append("END:VEVENT\r\n");
        }

        // The closing line is appended before encoding, so even an empty input yields a complete
        // calendar.
        return Encoding.UTF8.GetBytes(ics.Append("END:VCALENDAR\r\n").ToString());
    }

    /// <summary>
    /// Local times are converted to UTC. Unspecified times are taken as already UTC and printed
    /// unchanged, in the basic form ending with Z.
    /// </summary>
    private static string Format(DateTime date) => DateTime.SpecifyKind(date, date.Kind == DateTimeKind.Local ? DateTimeKind.Local : DateTimeKind.Utc).ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'");

    /// <summary>
    /// The backslash is escaped first so the backslashes added for ; and , are not doubled. CRLF is
    /// replaced before a lone LF, so a Windows line break becomes a single \n rather than leaving a
    /// stray CR.
    /// </summary>
    private static string Escape(string text) => text.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
}
