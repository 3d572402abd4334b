/*
 * Optional time bounds for an import orchestration's check window, either of which may be null.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Models
{
    public class CustomerImportOrchestrationInputModel
    {
        public DateTime? CheckOnOrAfter { get; set; }

        public DateTime? CheckBefore { get; set; }
    }
}
