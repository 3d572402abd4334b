/*
 * Holds the Id, and optionally the ETag, that select one stored run; the three constructors differ
 * only in which of the two they set.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Commands
{
    /// <summary>
    /// Identifies one run in the InvoiceNetSuiteImportOrchestrations collection.
    /// </summary>
    public class InvoiceNetSuiteImportOrchestrationIdentifier : AggregateIdentifier
    {
        public InvoiceNetSuiteImportOrchestrationIdentifier() { }
        public InvoiceNetSuiteImportOrchestrationIdentifier(string id) { this.Id = id; }
        public InvoiceNetSuiteImportOrchestrationIdentifier(string id, string eTag) { this.Id = id; this.ETag = eTag; }

        /// <summary>
        /// The attribute ties the Id to its collection, and because Id is sealed, subclasses cannot
        /// override it.
        /// </summary>
        [Identifier("InvoiceNetSuiteImportOrchestrations")]
        public sealed override string Id { get; set; }
    }
}
