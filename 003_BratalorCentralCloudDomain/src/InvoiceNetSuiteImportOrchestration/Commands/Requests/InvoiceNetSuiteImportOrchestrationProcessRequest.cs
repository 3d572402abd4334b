using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Commands.Requests
{
    /// <summary>
    /// Asks for one processing pass using the run's input.
    /// </summary>
    public class InvoiceNetSuiteImportOrchestrationProcessRequest : IInvoiceNetSuiteImportOrchestrationRequest
    {
        [Required]
        public InvoiceNetSuiteImportOrchestrationInputModel Input { get; set; }
    }
}
