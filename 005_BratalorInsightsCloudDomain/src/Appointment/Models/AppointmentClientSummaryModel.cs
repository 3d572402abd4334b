/*
 * Client summary attached to appointment detail views: id, person and contact info, and the remote
 * client link, which the handler maps with Linked true whenever a remote client exists.
 */
namespace Bratalor.Insights.Cloud.Domain.Appointment.Models
{
    public class AppointmentClientSummaryModel
    {
        public string Id { get; set; }
        public AppointmentClientSummaryPersonInfoModel PersonInfo { get; set; }
        public AppointmentClientSummaryContactInfoModel ContactInfo { get; set; }
        public string RemoteChildClientId { get; set; }
        public bool Linked { get; set; }
    }
}
