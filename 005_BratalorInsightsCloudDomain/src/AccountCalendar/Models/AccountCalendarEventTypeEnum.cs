/*
 * Calendar event kinds. Appointment is 0 and the default, and Opening is 1.
 */
namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Models
{
    public enum AccountCalendarEventTypeEnum
    {
        Appointment,
        Opening
    }
}
