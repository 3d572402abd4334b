/*
 * Extends OrchestrationModel with the run's input and progress; only Input carries the Required
 * data annotation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Models
{
    public class InvoiceNetSuiteImportOrchestrationModel : OrchestrationModel
    {

        [Required]
        public InvoiceNetSuiteImportOrchestrationInputModel Input { get; set; }

        /// <summary>
        /// Progress has no initializer, so it stays null until it is set.
        /// </summary>
        public InvoiceNetSuiteImportOrchestrationProgressModel Progress { get; set; }
    }
}
