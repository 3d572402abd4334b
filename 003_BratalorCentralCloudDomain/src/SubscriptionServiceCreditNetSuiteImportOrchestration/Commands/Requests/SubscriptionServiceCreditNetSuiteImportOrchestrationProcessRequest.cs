/*
 * Carries a service credit NetSuite import run's input into one processing pass.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Commands.Requests
{
    /// <summary>
    /// Asks for one processing pass using the run's input.
    /// </summary>
    public class SubscriptionServiceCreditNetSuiteImportOrchestrationProcessRequest : ISubscriptionServiceCreditNetSuiteImportOrchestrationRequest
    {
        /// <summary>
        /// Besides this validation attribute, the command handler checks Input itself and throws
        /// ArgumentNullException when it is missing.
        /// </summary>
        [Required]
        public SubscriptionServiceCreditNetSuiteImportOrchestrationInputModel Input { get; set; }
    }
}
