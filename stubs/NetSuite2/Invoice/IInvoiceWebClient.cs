// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): invoice calls.
using Bratalor.NetSuite2.Domain.Invoice.Commands;
using Bratalor.NetSuite2.Domain.Invoice.Commands.Requests;
using Bratalor.NetSuite2.Domain.Invoice.Models;

namespace Bratalor.NetSuite2.Domain.Invoice;

public interface IInvoiceWebClient
{
    Task<InvoiceApplyCreditResponseModel> HandleAsync(InvoiceCommand<InvoiceApplyCreditRequest> command, CancellationToken cancellationToken = default);
    Task<InvoiceIdentifier> HandleAsync(InvoiceCommand<InvoiceCreateRequest> command, CancellationToken cancellationToken = default);
}
