/*
 * Payment record holding a date, a required method and an optional Stripe charge id.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Models
{
    public class AppointmentPaymentModel
    {
        /// <summary>
        /// An unset Date stays DateTime.MinValue.
        /// </summary>
        public DateTime Date { get; set; }

        [Required]
        public AppointmentPaymentMethodEnum Method { get; set; }

        public string StripeChargeId { get; set; }
    }
}
