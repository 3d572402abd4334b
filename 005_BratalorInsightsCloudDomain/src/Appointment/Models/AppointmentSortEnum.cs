/*
 * Sort orders for appointment lists; default (0) is StartDateDescending.
 */
namespace Bratalor.Insights.Cloud.Domain.Appointment.Models
{
    public enum AppointmentSortEnum
    {
        StartDateDescending,
        StartDateAscending,
        EndDateDescending,
        EndDateAscending
    }
}
