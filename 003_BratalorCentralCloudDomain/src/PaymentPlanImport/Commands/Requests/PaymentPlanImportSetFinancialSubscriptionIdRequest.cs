/*
 * Carries the financial subscription id, which the aggregate validates as a required string and
 * accepts only while the import is Running.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands.Requests
{
    public class PaymentPlanImportSetFinancialSubscriptionIdRequest : IRegistrationRequest
    {
        [Required]
        public string FinancialSubscriptionId { get; set; }
    }
}
