/*
 * Holds the plan part of a create request, naming the software product by id, with a required
 * payment frequency and optional library and addon ids.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Subscription.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationCreatePlanRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public string SoftwareProductId { get; set; }

        [Required]
        public SubscriptionPaymentFrequencyEnum PaymentFrequency { get; set; }
        public string LibraryName { get; set; }
        public IEnumerable<string> AddonIds { get; set; }

    }
}
