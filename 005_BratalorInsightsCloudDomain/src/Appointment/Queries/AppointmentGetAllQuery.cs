/*
 * Carries the filters, paging and sort order used to list one account's appointments. AccountId is
 * the only property marked Required; every other filter is optional.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Queries
{
    [Identifier("Appointments")]
    public class AppointmentGetAllQuery
    {
        #region Properties
        /// <summary>
        /// Left null by the constructor, so no page settings exist until a caller sets them.
        /// </summary>
        public PageParametersModel PageParameters { get; set; }
        [Required]
        public string AccountId { get; set; }
        public string ClientId { get; set; }
        /// <summary>
        /// The nullable filters start as null; only Paged and Sort get values in the constructor.
        /// </summary>
        public bool? Archived { get; set; }
        public bool? Remote { get; set; }
        public bool Paged { get; set; }
        public DateTime? StartDateOnOrAfter { get; set; }
        public DateTime? StartDateBefore { get; set; }
        public DateTime? StartDateAfter { get; set; } 
        public DateTime? EndDateOnOrAfter { get; set; }
        public DateTime? EndDateAfter { get; set; }
        public DateTime? EndDateBefore { get; set; }
        /// <summary>
        /// Sort is a non-nullable enum, so it always holds a value, StartDateAscending unless the
        /// caller replaces it.
        /// </summary>
        public AppointmentSortEnum Sort { get; set; }
        public string IdNotEqualTo { get; set; }
        public bool? HasConfirmationRequestDate { get; set; }
        public bool? HasConfirmationDate { get; set; }
        public bool? HasPaymentRequestDate { get; set; }
        public DateTime? NoPaymentRequestDateOrBefore { get; set; }
        public bool? HasPayment { get; set; }
        public bool? Free { get; set; }
        public AppointmentPaymentMethodEnum? PaymentMethod { get; set; }
        public bool? AllowPaymentRequest { get; set; }
        public bool? InPaymentThreshold { get; set; }
        public IEnumerable<string> AssociateIds { get; set; }
        public string CreatedByUserId { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// New queries default to paged results sorted by StartDateAscending, so a caller wanting
        /// everything at once must set Paged to false.
        /// </summary>
        public AppointmentGetAllQuery()
        {
            Paged = true;
            Sort = AppointmentSortEnum.StartDateAscending;
        }
        #endregion
    }
}
