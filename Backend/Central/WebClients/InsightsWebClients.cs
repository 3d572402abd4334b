// Central calls Insights in this same process: each web-client call is handed to the Insights handler.
using Bratalor.Insights.Cloud.Domain.Account.Commands;
using Bratalor.Insights.Cloud.Domain.Account.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using ZettaVision.CloudCore.Domain;

namespace Backend.Central.WebClients;

/// <summary>
/// Account reads go to the query handler and the two account changes (create, licence change) to
/// the command handler, each with the caller's cancellation token. The handler's Task comes back
/// untouched, so results, paging and exceptions reach the caller as the handler produced them.
/// </summary>
public class InsightsAccountWebClient : Bratalor.Insights.WebClient.Domain.Account.IAccountWebClient
{
    private readonly IAccountQueryHandler queries;
    private readonly IAccountCommandHandler commands;

    public InsightsAccountWebClient(IAccountQueryHandler queries, IAccountCommandHandler commands)
    {
        this.queries = queries;
        this.commands = commands;
    }

    /// <summary>
    /// The overload is chosen by the query's type, so each interface member needs one matching
    /// forwarding line here.
    /// </summary>
    public Task<PagedResult<AccountModel>> HandleAsync(AccountGetAllQuery query, CancellationToken cancellationToken = default) => queries.HandleAsync(query, cancellationToken);

    public Task<AccountModel> HandleAsync(AccountGetByIdQuery query, CancellationToken cancellationToken = default) => queries.HandleAsync(query, cancellationToken);

    public Task<AccountModel> HandleAsync(AccountGetByUserIdQuery query, CancellationToken cancellationToken = default) => queries.HandleAsync(query, cancellationToken);

    /// <summary>
    /// Both commands are AccountCommand of different request types, so each resolves to a separate
    /// command handler overload.
    /// </summary>
    public Task<AccountModel> HandleAsync(AccountCommand<AccountCreateRequest> command, CancellationToken cancellationToken = default) => commands.HandleAsync(command, cancellationToken);

    public Task<AccountModel> HandleAsync(AccountCommand<AccountChangeLicenseRequest> command, CancellationToken cancellationToken = default) => commands.HandleAsync(command, cancellationToken);
}

/// <summary>
/// Only client listing is offered, so only a query handler is injected.
/// </summary>
public class InsightsClientWebClient : Bratalor.Insights.WebClient.Domain.Client.IClientWebClient
{
    private readonly IClientQueryHandler queries;

    public InsightsClientWebClient(IClientQueryHandler queries)
    {
        this.queries = queries;
    }

    /// <summary>
    /// Paging is done by the handler; this call does not page again.
    /// </summary>
    public Task<PagedResult<ClientModel>> HandleAsync(ClientGetAllQuery query, CancellationToken cancellationToken = default) => queries.HandleAsync(query, cancellationToken);
}

/// <summary>
/// Like the client adapter: a single listing query, forwarded with its cancellation token.
/// </summary>
public class InsightsDistributorWebClient : Bratalor.Insights.WebClient.Domain.Distributor.IDistributorWebClient
{
    private readonly IDistributorQueryHandler queries;

    public InsightsDistributorWebClient(IDistributorQueryHandler queries)
    {
        this.queries = queries;
    }

    public Task<PagedResult<DistributorModel>> HandleAsync(DistributorGetAllQuery query, CancellationToken cancellationToken = default) => queries.HandleAsync(query, cancellationToken);
}
