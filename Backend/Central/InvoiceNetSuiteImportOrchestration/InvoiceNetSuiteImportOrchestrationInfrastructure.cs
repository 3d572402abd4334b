/*
 * Binds the NetSuite invoice import orchestration to CentralStore. A repository stores
 * orchestration state and a reader queries it, and both inherit all their behaviour from the
 * generic orchestration base classes, supplying only the identifier and model types.
 */
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;
using Backend.Central.Common;
using Backend.Central.SetupOrchestration;

namespace Backend.Central.InvoiceNetSuiteImportOrchestration;

public class InvoiceNetSuiteImportOrchestrationRepository : OrchestrationRepository<InvoiceNetSuiteImportOrchestrationIdentifier, InvoiceNetSuiteImportOrchestrationModel>, IInvoiceNetSuiteImportOrchestrationRepository
{
    public InvoiceNetSuiteImportOrchestrationRepository(CentralStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Built on the same CentralStore type as the repository above, so it reads the records stored
/// there.
/// </summary>
public class InvoiceNetSuiteImportOrchestrationReader : OrchestrationReader<InvoiceNetSuiteImportOrchestrationIdentifier, InvoiceNetSuiteImportOrchestrationModel>, IInvoiceNetSuiteImportOrchestrationReader
{
    public InvoiceNetSuiteImportOrchestrationReader(CentralStore store)
        : base(store)
    {
    }
}
