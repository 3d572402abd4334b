/*
 * Groups an account, the appointment with its details, and the client records, along with an
 * optional previous appointment time and a link flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Client.Models;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Models
{
    public class AppointmentNotificationModel
    {
        [Required]
        public AccountModel WpAccount { get; set; }

        [Required]
        public AppointmentWithDetailsModel AppointmentWithDetails { get; set; }

        /// <summary>
        /// ClientRemoteAccount, EffiectiveParentClient and PreviousAppointmentDateTime have no
        /// [Required], so null passes validation for them.
        /// </summary>
        public AccountModel ClientRemoteAccount { get; set; }

        [Required]
        public ClientModel EffiectiveClient { get; set; }

        public ClientModel EffiectiveParentClient { get; set; }

        public DateTime? PreviousAppointmentDateTime { get; set; }

        public bool IsClientLinked { get; set; }
    }
}
