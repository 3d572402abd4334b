using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Aggregate;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Infrastructure;

/// <summary>
/// Loads and saves invoice NetSuite import aggregates.
/// </summary>
public interface IInvoiceNetSuiteImportRepository : IAggregateRepository<InvoiceNetSuiteImportIdentifier, InvoiceNetSuiteImportAggregate, InvoiceNetSuiteImportModel>
{
}
