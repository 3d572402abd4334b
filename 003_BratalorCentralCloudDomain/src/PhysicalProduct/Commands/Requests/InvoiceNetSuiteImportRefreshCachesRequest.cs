/*
 * An empty marker request that implements both IInvoiceNetSuiteImportRequest and
 * IAggregateRequest.
 */
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests
{
  public class InvoiceNetSuiteImportRefreshCachesRequest : IInvoiceNetSuiteImportRequest, IAggregateRequest
  {
  }
}
