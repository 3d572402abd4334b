/*
 * Read model of one import aggregate: its identity and ETag, the customer's Chargify id, child
 * customers, cards, subscriptions, metrics, status and error. Duration, LockExpiration and Locked
 * are derived values that the property calculator fills from Status, StartDate, EndDate and
 * AggregateInfo.LastModifiedDate.
 */
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models
{
    public class LegacyNetSuiteCustomerImportModel : IAggregateModel
    {
        [Required]
        public string Id { get; set; }
        public string ETag { get; set; }
        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }
        public string ChargifyCustomerId { get; set; }
        public IEnumerable<string> ChildNetSuiteCustomerIds { get; set; }
        public IEnumerable<LegacyNetSuiteCustomerImportCreditCardModel> CreditCards { get; set; }
        public IEnumerable<LegacyNetSuiteCustomerImportSubscriptionModel> Subscriptions { get; set; }
        [Required]
        public ImportMetricsModel Metrics { get; set; }
        [Required]
        public LegacyNetSuiteCustomerImportProcessStatusEnum Status { get; set; }
        public ErrorModel Error { get; set; }
        /// <summary>
        /// StartDate may be left over from an earlier run; a Pending status gives a zero Duration
        /// regardless.
        /// </summary>
        public DateTime? StartDate { get; set; }
        /// <summary>
        /// It must be set once an import has left Pending and Running, because Duration is then
        /// EndDate minus StartDate.
        /// </summary>
        public DateTime? EndDate { get; set; }
        [Required]
        public TimeSpan Duration { get; set; }
        public DateTime? LockExpiration { get; set; }
        [Required]
        public bool Locked { get; set; }
        [Required]
        public bool HasActiveLicenses { get; set; }
    }
}
