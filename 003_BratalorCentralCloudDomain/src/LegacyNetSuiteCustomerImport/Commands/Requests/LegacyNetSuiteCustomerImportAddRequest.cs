/*
 * Payload for adding an import, giving the child customer ids and whether the customer has active
 * licenses.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests
{
    public class LegacyNetSuiteCustomerImportAddRequest : ILegacyNetSuiteCustomerImportRequest
    {
        /// <summary>
        /// This may be null; nothing here defaults it to an empty sequence.
        /// </summary>
        public IEnumerable<string> ChildNetSuiteCustomerIds { get; set; }
        [Required]
        public bool HasActiveLicenses { get; set; }
    }
}
