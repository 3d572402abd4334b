/*
 * Names one appointment by account and appointment id, the same two values the confirmation token
 * calculation takes.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Queries
{
    public class AppointmentGetConfirmationUrlQuery
    {
        #region Properties
        [Identifier("Accounts")]
        public string AccountId{ get; set; }
        [Identifier("Appointments")]
        public string Id{ get; set; }
        #endregion

        #region Constructors
        public AppointmentGetConfirmationUrlQuery()
        {
        }
        #endregion
    }
}
