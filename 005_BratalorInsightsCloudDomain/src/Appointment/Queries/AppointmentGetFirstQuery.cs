/*
 * Wraps an AppointmentGetAllQuery holding the filters; the empty constructor leaves Query null
 * until a caller sets it.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Queries
{
    public class AppointmentGetFirstQuery
    {
        #region Properties
        public AppointmentGetAllQuery Query { get; set; }
        #endregion

        #region Constructors
        public AppointmentGetFirstQuery()
        {

        }
        #endregion
    }
}
