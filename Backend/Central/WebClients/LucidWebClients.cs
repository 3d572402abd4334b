// Central calls Lucid in this same process: each web-client call is handed to the Lucid handler.
using Bratalor.Lucid.Cloud.Domain.Account.Commands;
using Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Queries;
using Bratalor.Lucid.Cloud.Domain.Client.Commands;
using Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Models;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Queries;
using Bratalor.Lucid.Cloud.Domain.Distributor.Models;
using Bratalor.Lucid.Cloud.Domain.Distributor.Queries;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Commands;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Models;
using ZettaVision.CloudCore.Domain;

namespace Backend.Central.WebClients;

/// <summary>
/// The three reads (by id, by user id, remote sign-up URL) go to the query handler, and the three
/// changes (create, customer change, licence change) go to the command handler. Each call passes
/// the caller's cancellation token, and the handler's Task is returned as it is.
/// </summary>
public class LucidAccountWebClient : Bratalor.Lucid.WebClient.Domain.Account.IAccountWebClient
{
    /// <summary>
    /// Each handler's type comes from the Lucid namespaces imported above, so these are not the
    /// Insights handlers of the same name.
    /// </summary>
    private readonly IAccountQueryHandler queries;
    private readonly IAccountCommandHandler commands;

    public LucidAccountWebClient(IAccountQueryHandler queries, IAccountCommandHandler commands)
    {
        this.queries = queries;
        this.commands = commands;
    }

    public Task<AccountModel> HandleAsync(AccountGetByIdQuery query, CancellationToken cancellationToken = default) => queries.HandleAsync(query, cancellationToken);

    public Task<AccountModel> HandleAsync(AccountGetByUserIdQuery query, CancellationToken cancellationToken = default) => queries.HandleAsync(query, cancellationToken);

    /// <summary>
    /// Unlike the other account reads, this one answers with a sign-up URL model rather than an
    /// AccountModel.
    /// </summary>
    public Task<AccountRemoteSignUpUrlModel> HandleAsync(AccountGetRemoteSignUpUrlQuery query, CancellationToken cancellationToken = default) => queries.HandleAsync(query, cancellationToken);

    public Task<AccountModel> HandleAsync(AccountCommand<AccountCreateRequest> command, CancellationToken cancellationToken = default) => commands.HandleAsync(command, cancellationToken);

    /// <summary>
    /// The customer change has no counterpart in the Insights account adapter.
    /// </summary>
    public Task<AccountModel> HandleAsync(AccountCommand<AccountChangeCustomerRequest> command, CancellationToken cancellationToken = default) => commands.HandleAsync(command, cancellationToken);

    public Task<AccountModel> HandleAsync(AccountCommand<AccountChangeLicenseRequest> command, CancellationToken cancellationToken = default) => commands.HandleAsync(command, cancellationToken);
}

/// <summary>
/// Listing goes to the query handler; the email update and both kinds of creation go to the command
/// handler.
/// </summary>
public class LucidClientWebClient : Bratalor.Lucid.WebClient.Domain.Client.IClientWebClient
{
    private readonly IClientQueryHandler queries;
    private readonly IClientCommandHandler commands;

    public LucidClientWebClient(IClientQueryHandler queries, IClientCommandHandler commands)
    {
        this.queries = queries;
        this.commands = commands;
    }

    public Task<PagedResult<ClientModel>> HandleAsync(ClientGetAllQuery query, CancellationToken cancellationToken = default) => queries.HandleAsync(query, cancellationToken);

    /// <summary>
    /// The email update answers with its own response model rather than a ClientModel, whatever the
    /// command handler builds for that request type.
    /// </summary>
    public Task<ClientUpdateEmailWithUserIdResponseModel> HandleAsync(ClientCommand<ClientUpdateEmailWithUserIdRequest> command, CancellationToken cancellationToken = default) => commands.HandleAsync(command, cancellationToken);

    public Task<ClientModel> HandleAsync(ClientCommand<ClientCreateRequest> command, CancellationToken cancellationToken = default) => commands.HandleAsync(command, cancellationToken);

    /// <summary>
    /// Child creation is a separate request type, so it reaches a different command handler
    /// overload than plain creation while returning the same ClientModel.
    /// </summary>
    public Task<ClientModel> HandleAsync(ClientCommand<ClientCreateChildRequest> command, CancellationToken cancellationToken = default) => commands.HandleAsync(command, cancellationToken);
}

/// <summary>
/// Offers only the paged listing of client group summaries, so a single query handler is injected.
/// </summary>
public class LucidClientGroupWebClient : Bratalor.Lucid.WebClient.Domain.ClientGroup.IClientGroupWebClient
{
    private readonly IClientGroupQueryHandler queries;

    public LucidClientGroupWebClient(IClientGroupQueryHandler queries)
    {
        this.queries = queries;
    }

    public Task<PagedResult<ClientGroupSummaryModel>> HandleAsync(ClientGroupGetAllSummariesQuery query, CancellationToken cancellationToken = default) => queries.HandleAsync(query, cancellationToken);
}

/// <summary>
/// A single paged listing of distributors, forwarded with its cancellation token.
/// </summary>
public class LucidDistributorWebClient : Bratalor.Lucid.WebClient.Domain.Distributor.IDistributorWebClient
{
    private readonly IDistributorQueryHandler queries;

    public LucidDistributorWebClient(IDistributorQueryHandler queries)
    {
        this.queries = queries;
    }

    public Task<PagedResult<DistributorModel>> HandleAsync(DistributorGetAllQuery query, CancellationToken cancellationToken = default) => queries.HandleAsync(query, cancellationToken);
}

/// <summary>
/// Notifications can only be created here; there is no read side, so only a command handler is
/// injected.
/// </summary>
public class LucidUserNotificationWebClient : Bratalor.Lucid.WebClient.Domain.UserNotification.IUserNotificationWebClient
{
    private readonly IUserNotificationCommandHandler commands;

    public LucidUserNotificationWebClient(IUserNotificationCommandHandler commands)
    {
        this.commands = commands;
    }

    public Task<UserNotificationModel> HandleAsync(UserNotificationCommand<UserNotificationCreateRequest> command, CancellationToken cancellationToken = default) => commands.HandleAsync(command, cancellationToken);
}

/// <summary>
/// The AccountMetric types are written out in full because their namespaces are not among the
/// usings above; the forwarding is the same as in the other adapters.
/// </summary>
public class LucidAccountMetricWebClient : Bratalor.Lucid.WebClient.Domain.AccountMetric.IAccountMetricWebClient
{
    private readonly Bratalor.Lucid.Cloud.Domain.AccountMetric.Queries.IAccountMetricQueryHandler queries;

    public LucidAccountMetricWebClient(Bratalor.Lucid.Cloud.Domain.AccountMetric.Queries.IAccountMetricQueryHandler queries)
    {
        this.queries = queries;
    }

    /// <summary>
    /// The PagedResult, with its items and continuation token, is the one the handler built.
    /// </summary>
    public Task<PagedResult<Bratalor.Lucid.Cloud.Domain.AccountMetric.Models.AccountMetricModel>> HandleAsync(Bratalor.Lucid.Cloud.Domain.AccountMetric.Queries.AccountMetricGetAllQuery query, CancellationToken cancellationToken = default) =>
        queries.HandleAsync(query, cancellationToken);
}
