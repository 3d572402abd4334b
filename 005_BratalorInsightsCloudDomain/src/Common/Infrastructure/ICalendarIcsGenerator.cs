/*
 * Builds iCalendar ICS content as one byte array, either for a single appointment with its details
 * or for several appointments together.
 */
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;

#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface ICalendarIcsGenerator
    {
        byte[] GetAsBytes(AppointmentWithDetailsModel appointmentsWithDetails);
        byte[] GetAsBytes(IEnumerable<AppointmentWithDetailsModel> appointmentsWithDetails);
    }
}
