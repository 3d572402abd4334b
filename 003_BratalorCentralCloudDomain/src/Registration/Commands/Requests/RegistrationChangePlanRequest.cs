/*
 * Changes a registration's plan by payment frequency, library name and addon ids. Only
 * PaymentFrequency is marked required.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Subscription.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangePlanRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public SubscriptionPaymentFrequencyEnum PaymentFrequency { get; set; }
        public string LibraryName { get; set; }
        public IEnumerable<string> AddonIds { get; set; }
    }
}
