/*
 * Holds the plan part of a preview request and names the software product by id.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Subscription.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationCreatePreviewPlanRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public string SoftwareProductId { get; set; }
        /// <summary>
        /// PaymentFrequency is nullable here, unlike the create plan requests, where it is
        /// required.
        /// </summary>
        public SubscriptionPaymentFrequencyEnum? PaymentFrequency { get; set; }
        public string LibraryName { get; set; }
        public IEnumerable<string> AddonIds { get; set; }
    }
}
