/*
 * Stores an appointment aggregate's state: the owning account, client and type ids, schedule,
 * price, and confirmation and payment details. ETag and AggregateInfo sit alongside these.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Models
{
    public class AppointmentModel : IAggregateModel
    {
        /// <summary>
        /// As bools, these three flags already default to false, so the assignments only make the
        /// starting state explicit.
        /// </summary>
        public AppointmentModel()
        {
            Archived = false;
            AllowPaymentRequest = false;
            Past = false;
        }

        [Required]
        public string AccountId { get; set; }

        [Required]
        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string ClientId { get; set; }

        [Required]
        public string TypeId { get; set; }

        /// <summary>
        /// [Required] on a non-nullable value type such as bool, DateTime, TimeSpan or decimal
        /// never fails, because the value can't be null.
        /// </summary>
        [Required]
        public bool Archived { get; set; }

        [Required]
        public bool Remote { get; set; }

        [Required]
        public DateTime StartDate { get; set; }

        [Required]
        public DateTime EndDate { get; set; }

        [Required]
        public TimeSpan Duration { get; set; }

        /// <summary>
        /// Null leaves each of these three unset; for ConfirmedByClient, null is kept distinct from
        /// an explicit false.
        /// </summary>
        public DateTime? ConfirmationDate { get; set; }
        public DateTime? ConfirmationRequestDate { get; set; }
        public bool? ConfirmedByClient { get; set; }

        public DateTime? PaymentRequestDate { get; set; }

        public bool AllowPaymentRequest { get; set; }

        [Required]
        public decimal Price { get; set; }

        public AppointmentPaymentModel Payment { get; set; }

        public bool Past { get; set; }

        public string AssociateId { get; set; }
    }
}
