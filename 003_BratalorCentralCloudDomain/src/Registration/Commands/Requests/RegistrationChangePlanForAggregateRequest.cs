/*
 * Changes a registration aggregate's plan: whether the hand cradle is included, the payment
 * frequency, the library and its medical credential requirement, and the chosen addon ids.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Subscription.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangePlanForAggregateRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public bool IncludeHandCradle { get; set; }

        [Required]
        public SubscriptionPaymentFrequencyEnum PaymentFrequency { get; set; }
        public string LibraryName { get; set; }

        [Required]
        public bool LibraryRequiresMedicalCredentials { get; set; }
        /// <summary>
        /// AddonIds is optional and carries no required marker.
        /// </summary>
        public IEnumerable<string> AddonIds { get; set; }
    }
}
