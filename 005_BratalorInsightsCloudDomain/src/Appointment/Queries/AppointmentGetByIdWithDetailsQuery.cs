/*
 * Holds the same two identifiers as the plain by-id query, an account id tagged "Accounts" and an
 * appointment id tagged "Appointments"; both start null.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Client.Queries;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Queries
{
    public class AppointmentGetByIdWithDetailsQuery
    {
        #region Properties
        [Identifier("Accounts")]
        public string AccountId { get; set; }
        [Identifier("Appointments")]
        public string Id { get; set; }
        #endregion

        #region Constructors
        public AppointmentGetByIdWithDetailsQuery()
        {
        }
        #endregion
    }
}
