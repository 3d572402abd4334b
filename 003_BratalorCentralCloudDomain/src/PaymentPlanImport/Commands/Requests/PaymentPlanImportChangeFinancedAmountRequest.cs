/*
 * Carries a new financed amount; the aggregate accepts it only while the import is Running and
 * only when the amount is positive.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands.Requests
{
    public class PaymentPlanImportChangeFinancedAmountRequest : IRegistrationRequest
    {
        [Required]
        public decimal FinancedAmount { get; set; }
    }
}
