/*
 * Metrics for one associate in an account: overall appointment figures, plus a second set in
 * AppointmentsLast30Days.
 */
namespace Bratalor.Insights.Cloud.Domain.Associate.Models
{
    public class AssociateMetricModel
    {
        public string Id {get;set;}
        public string AccountId {get; set;}
        public AssociateMetricAppointmentModel Appointments {get;set;}
        public AssociateMetricAppointmentModel AppointmentsLast30Days {get;set;}
    }
}
