/*
 * Wraps an AppointmentGetAllQuery under the "Appointments" identifier; the empty constructor
 * leaves Query null, so callers must supply the inner query themselves.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Client.Queries;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Queries
{
    [Identifier("Appointments")]
    public class AppointmentGetAllWithDetailsQuery
    {
        #region Properties
        public AppointmentGetAllQuery Query { get; set; }
        #endregion

        #region Constructors
        public AppointmentGetAllWithDetailsQuery()
        {

        }
        #endregion
    }
}
