/*
 * Carries the error that ends an import; the aggregate rejects a null Error and wraps it in a
 * value object.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands.Requests
{
    public class PaymentPlanImportErrorRequest : IRegistrationRequest
    {
        [Required]
        public ErrorModel Error { get; set; }
    }
}
