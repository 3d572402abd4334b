/*
 * Names one appointment within an account for commands. AccountId and Id carry the same Identifier
 * attributes as the aggregate's properties, and the three-argument constructor also sets the
 * inherited ETag.
 */
using System.Xml.Serialization;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands
{
    public class AppointmentIdentifier : AggregateIdentifier
    {
        public AppointmentIdentifier()
        {
        }

        public AppointmentIdentifier(string accountId, string id)
        {
            AccountId = accountId;
            Id = id;
        }

        public AppointmentIdentifier(string accountId, string id, string eTag)
        {
            AccountId = accountId;
            Id = id;
            ETag = eTag;
        }

        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Appointments")]
        public override sealed string Id { get; set; }
    }
}
