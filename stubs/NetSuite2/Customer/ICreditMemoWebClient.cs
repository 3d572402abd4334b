// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): credit memo calls.
using Bratalor.NetSuite2.Domain.CreditMemo.Commands;
using Bratalor.NetSuite2.Domain.CreditMemo.Commands.Requests;
using Bratalor.NetSuite2.Domain.CreditMemo.Models;
using Bratalor.NetSuite2.Domain.CreditMemo.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.NetSuite2.Domain.Customer;

public interface ICreditMemoWebClient
{
    Task<CreditMemoIdentifier> HandleAsync(CreditMemoCommand<CreditMemoCreateRequest> command, CancellationToken cancellationToken = default);

    Task<CreditMemoModel> HandleAsync(CreditMemoGetByIdQuery query, CancellationToken cancellationToken = default);

    Task<PagedResult<CreditMemoSummaryModel>> HandleAsync(CreditMemoGetAllSummariesQuery query, CancellationToken cancellationToken = default);
}
