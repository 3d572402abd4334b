// Stand-in for the Salesforce service (Bratalor.Salesforce.Domain client): account calls.
using Bratalor.Salesforce.Domain.Account.Commands;
using Bratalor.Salesforce.Domain.Account.Commands.Requests;
using Bratalor.Salesforce.Domain.Account.Models;
using Bratalor.Salesforce.Domain.Account.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Salesforce.Domain.Account;

/// <summary>
/// Two calls: list account summaries, or write an account's metrics.
/// </summary>
public interface IAccountWebClient
{
    Task<PagedResult<AccountSummaryModel>> HandleAsync(AccountGetAllSummariesQuery query, CancellationToken cancellationToken = default);

    Task HandleAsync(AccountCommand<AccountUpdateMetricsRequest> command, CancellationToken cancellationToken = default);
}
