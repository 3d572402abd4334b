/*
 * Pairs any IAggregateRequest with an InvoiceNetSuiteImportOrchestrationIdentifier as an
 * AggregateCommand, with no user attached.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Aggregates.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Commands
{
    public class InvoiceNetSuiteImportOrchestrationCommand<T> : AggregateCommand<InvoiceNetSuiteImportOrchestrationIdentifier, T>
            where T : IAggregateRequest
    {
        /// <summary>
        /// There is no user id parameter, so null is always passed to the base as the user id.
        /// </summary>
        public InvoiceNetSuiteImportOrchestrationCommand(InvoiceNetSuiteImportOrchestrationIdentifier identifier, T request)
            : base(identifier, request, null)
        {
        }
    }
}
