/*
 * Holds the plan part of an aggregate create or preview request: the software product plus the
 * hand cradle, frequency, library and addon choices.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationCreatePlanForAggregateRequest : IRegistrationRequest, IAggregateRequest
    {
        /// <summary>
        /// Holds the whole software product model, whereas the id-based plan request carries only
        /// SoftwareProductId.
        /// </summary>
        [Required]
        public SoftwareProductModel SoftwareProduct { get; set; }

        [Required]
        public bool IncludeHandCradle { get; set; }

        [Required]
        public SubscriptionPaymentFrequencyEnum PaymentFrequency { get; set; }
        public string LibraryName { get; set; }

        [Required]
        public bool LibraryRequiresMedicalCredentials { get; set; }
        /// <summary>
        /// AddonIds is the only list here and is optional.
        /// </summary>
        public IEnumerable<string> AddonIds { get; set; }
    }
}
