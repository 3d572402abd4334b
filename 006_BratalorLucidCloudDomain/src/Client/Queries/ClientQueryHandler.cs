/*
 * Answers client read queries for one account at a time: listing with or without paging, lookups
 * by id, user id and email, summaries, favorites in saved order, a details view that gathers
 * parent, children, groups and scans, and event history. It also builds remote-client tokens by
 * encrypting account and client ids and turns them into invite links under the customer portal
 * base URL. Lookups by user id and email share GetSingleAsync, which validates the account id
 * before reading.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Queries;
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Client.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Queries;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Validators;
using Bratalor.Lucid.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Distributor.Queries;
using Bratalor.Lucid.Cloud.Domain.Scan.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Scan.Queries;

namespace Bratalor.Lucid.Cloud.Domain.Client.Queries;

/// <summary>
/// Reads an account's clients, their details and history, and the tokens and links of remote
/// clients. Readers are used for accounts, scans, groups and distributors, because their query
/// handlers read clients through this one.
/// </summary>
public class ClientQueryHandler : IClientQueryHandler
{
    private readonly IClientReader clientReader;
    /// <summary>
    /// Holds each account's saved favorite order, read only by the favorites query.
    /// </summary>
    private readonly IClientFavoriteOrderRepository clientFavoriteOrderRepository;
    private readonly IAccountReader accountReader;
    private readonly IAdministratorReader administratorReader;
    private readonly IAggregateEventReader aggregateEventReader;
    private readonly IClientGroupReader clientGroupReader;
    private readonly IScanReader scanReader;
    private readonly IDistributorReader distributorReader;
    /// <summary>
    /// Checks whether an email already belongs to a user, regardless of account.
    /// </summary>
    private readonly IUserReader userReader;
    /// <summary>
    /// Produces the remote authorization token from the account and client ids.
    /// </summary>
    private readonly IStringEncryptor stringEncryptor;
    /// <summary>
    /// Supplies the customer portal base URL for invite links.
    /// </summary>
    private readonly ICommonConfig commonConfig;

    public ClientQueryHandler(IClientReader clientReader, IClientFavoriteOrderRepository clientFavoriteOrderRepository, IAccountReader accountReader,
        IAdministratorReader administratorReader, IAggregateEventReader aggregateEventReader, IClientGroupReader clientGroupReader, IScanReader scanReader,
        IDistributorReader distributorReader, IUserReader userReader, IStringEncryptor stringEncryptor, ICommonConfig commonConfig)
    {
        this.clientReader = clientReader;
        this.clientFavoriteOrderRepository = clientFavoriteOrderRepository;
        this.accountReader = accountReader;
        this.administratorReader = administratorReader;
        this.aggregateEventReader = aggregateEventReader;
        this.clientGroupReader = clientGroupReader;
        this.scanReader = scanReader;
        this.distributorReader = distributorReader;
        this.userReader = userReader;
        this.stringEncryptor = stringEncryptor;
        this.commonConfig = commonConfig;
    }

    public async Task<PagedResult<ClientModel>> HandleAsync(ClientGetAllQuery query, CancellationToken cancellationToken = default)
    {
        // Required on both paths, including the unpaged one.
        RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));

        if (query.Paged)
        {
            return await clientReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        var all = await AggregateReaderIterator.GetAllWithIdsAsync(async (p, ids) =>
        {
            // The caller's query is mutated on every page, so its Ids and PageParameters keep the
            // iterator's last values afterwards.
            query.Ids = ids;
            query.PageParameters = p;
            return await clientReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }, query.Ids).ConfigureAwait(false);
        // Every page has been gathered, so no continuation token is returned.
        return new PagedResult<ClientModel> { ContinuationToken = null, Items = all };
    }

    public async Task<PagedResult<ClientSummaryModel>> HandleAsync(ClientGetAllSummariesQuery query, CancellationToken cancellationToken = default)
    {
        var result = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        // Maps each client to its summary; a null item list stays null and the continuation token
        // is kept.
        return new PagedResult<ClientSummaryModel> { ContinuationToken = result.ContinuationToken, Items = result.Items?.Select(Map).ToList() };
    }

    /// <summary>
    /// Favorites in the account's saved order; favorites missing from that order come last.
    /// </summary>
    public async Task<IEnumerable<ClientSummaryModel>> HandleAsync(ClientGetAllFavoriteSummariesQuery query, CancellationToken cancellationToken = default)
    {
        // Only non-archived favorites, with all pages gathered.
        var favorites = (await HandleAsync(new ClientGetAllQuery { AccountId = query.AccountId, IsFavorite = true, Archived = false, Paged = false }, cancellationToken).ConfigureAwait(false)).Items;
        // A missing saved order becomes an empty list, which sends every favorite to the end.
        var order = (await clientFavoriteOrderRepository.ReadAsync(query.AccountId, cancellationToken).ConfigureAwait(false))?.ToList() ?? new List<string>();

        // Ranks by position in the saved order and gives unknown ids int.MaxValue; OrderBy is
        // stable, so those keep the reader's order. Example: order [c3, c1] with favorites c1, c2,
        // c3 comes out as c3, c1, c2.
        return favorites
            .OrderBy(c => order.IndexOf(c.Id) < 0 ? int.MaxValue : order.IndexOf(c.Id))
            .Select(Map)
            .ToList();
    }

    /// <summary>
    /// Goes through the by-id overload, so both ids are validated there.
    /// </summary>
    public async Task<ClientSummaryModel> HandleAsync(ClientGetSummaryByIdQuery query, CancellationToken cancellationToken = default) =>
        Map(await HandleAsync(new ClientGetByIdQuery { AccountId = query.AccountId, Id = query.Id }, cancellationToken).ConfigureAwait(false));

    public async Task<ClientModel> HandleAsync(ClientGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));
        return await clientReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    public Task<ClientModel> HandleAsync(ClientGetByUserIdQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.UserId, nameof(query.UserId));
        // The account id is validated inside GetSingleAsync, after the user id.
        return GetSingleAsync(new ClientGetAllQuery { AccountId = query.AccountId, UserId = query.UserId }, "Client with UserId " + query.UserId + " not found", cancellationToken);
    }

    public Task<ClientModel> HandleAsync(ClientGetByEmailQuery query, CancellationToken cancellationToken = default)
    {
        // Emails are stored normalized, so the lookup uses the same form.
        var email = EmailValidator.NormalizeAndValidate(query.Email, nameof(query.Email));
        // The not-found message carries the normalized email, not the one the caller sent.
        return GetSingleAsync(new ClientGetAllQuery { AccountId = query.AccountId, Email = email }, "Client with Email " + email + " not found", cancellationToken);
    }

    /// <summary>
    /// The client with its parent, children, groups, first page of scans and, once an invite was
    /// sent, the link of that invite.
    /// </summary>
    public async Task<ClientWithDetailsModel> HandleAsync(ClientGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        var client = await HandleAsync(new ClientGetByIdQuery { AccountId = query.AccountId, Id = query.Id }, cancellationToken).ConfigureAwait(false);
        var result = new ClientWithDetailsModel { Client = client };

        // A null or empty ParentId leaves Parent null.
        if (!string.IsNullOrEmpty(client.ParentId))
        {
            result.Parent = await HandleAsync(new ClientGetSummaryByIdQuery { AccountId = client.AccountId, Id = client.ParentId }, cancellationToken).ConfigureAwait(false);
        }

        // Children are the clients of the account whose ParentId is this client, gathered across
        // every page.
        result.Children = (await HandleAsync(new ClientGetAllSummariesQuery { Query = new ClientGetAllQuery { AccountId = client.AccountId, ParentId = client.Id, Paged = false } }, cancellationToken).ConfigureAwait(false)).Items;

        // Groups containing the client are gathered across all pages, then mapped with the group
        // handler's mapper.
        var clientGroups = await AggregateReaderIterator.GetAllAsync(async p => await clientGroupReader.HandleAsync(new ClientGroupGetAllQuery { AccountId = client.AccountId, ClientId = client.Id, PageParameters = p }, cancellationToken).ConfigureAwait(false)).ConfigureAwait(false);
        result.ClientGroups = clientGroups.Select(ClientGroupQueryHandler.Map).ToList();

        // No page parameters are set, so only the reader's first page of scans is returned;
        // HasMoreScans tells the caller that a continuation token was left.
        var scans = await scanReader.HandleAsync(new ScanGetAllQuery { AccountId = client.AccountId, ClientId = client.Id }, cancellationToken).ConfigureAwait(false);
        result.Scans = scans.Items?.Select(ScanQueryHandler.Map).ToList();
        result.HasMoreScans = scans.ContinuationToken != null;

        // The link is rebuilt from the last sent invite type, so a client never sent an invite
        // gets no link.
        if (client.RemoteClient?.InviteLastSentType != null)
        {
            result.RemoteLinkInviteUrl = Handle(new ClientGetRemoteLinkInviteUrlQuery { AccountId = client.AccountId, Id = client.Id, Type = client.RemoteClient.InviteLastSentType.Value }).Url;
        }

        return result;
    }

    public async Task<PagedResult<AggregateEventModel>> HandleAsync(ClientGetAllEventsQuery query, CancellationToken cancellationToken = default)
    {
        // The lambda defers the client read to the event reader and bypasses the id validation of
        // the by-id overload.
        return await aggregateEventReader.GetAllAsync(() => clientReader.HandleAsync(new ClientGetByIdQuery { AccountId = query.AccountId, Id = query.Id }, cancellationToken), query, query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
    }

    public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(ClientGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        var events = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        // Events come from the overload above and are then enriched through the account and
        // administrator readers.
        return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(accountReader, administratorReader, events, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// The token is the encrypted account and client ids, so only this service can read it back.
    /// </summary>
    public ClientRemoteAuthorizationTokenModel Handle(ClientGetRemoteAuthorizationTokenQuery query)
    {
        // Both ids are required; with account "a1" and client "c7" the text that gets encrypted is
        // "a1/c7".
        RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));

        return new ClientRemoteAuthorizationTokenModel
        {
            AccountId = query.AccountId,
            Id = query.Id,
            RemoteAuthorizationToken = stringEncryptor.Encrypt(query.AccountId + "/" + query.Id)
        };
    }

    public ClientRemoteLinkInviteUrlModel Handle(ClientGetRemoteLinkInviteUrlQuery query)
    {
        // The id validation happens inside the token overload.
        var token = Handle(new ClientGetRemoteAuthorizationTokenQuery { AccountId = query.AccountId, Id = query.Id }).RemoteAuthorizationToken;

        // The path segment is the enum member name lower-cased, and the token is escaped with
        // Uri.EscapeDataString so reserved characters survive in the query string.
        return new ClientRemoteLinkInviteUrlModel
        {
            Url = $"{commonConfig.CustomerPortalBaseUrl}/remote/{query.Type.ToString().ToLowerInvariant()}?token={Uri.EscapeDataString(token)}"
        };
    }

    /// <summary>
    /// What a remote client signing up to an account with an email is offered: the account's
    /// distributor regions, and whether the email is already a user, the account's own, or a
    /// client of the account.
    /// </summary>
    public async Task<ClientRemoteCreateOptionsModel> HandleAsync(ClientGetRemoteCreateOptionsQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
        var email = EmailValidator.NormalizeAndValidate(query.Email, nameof(query.Email));

        var account = await accountReader.HandleAsync(new AccountGetByIdQuery { Id = query.AccountId }, cancellationToken).ConfigureAwait(false);
        // The account must carry a license, because its DistributorId selects the distributor
        // whose regions are offered.
        var distributor = await distributorReader.HandleAsync(new DistributorGetByIdQuery { Id = account.License.DistributorId }, cancellationToken).ConfigureAwait(false);

        // Starts true and is cleared only on ObjectNotFoundException; any other lookup failure
        // propagates out of this method.
        var emailAlreadyExistInAccount = true;
        try
        {
            // The lookup uses the already normalized email, which ClientGetByEmailQuery normalizes
            // again before searching.
            await HandleAsync(new ClientGetByEmailQuery { AccountId = account.Id, Email = email }, cancellationToken).ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            emailAlreadyExistInAccount = false;
        }

        // Archived regions are left out and a null region list stays null; the customer email is
        // compared ordinally ignoring case, so a null customer gives false.
        return new ClientRemoteCreateOptionsModel
        {
            AccountId = account.Id,
            Email = email,
            DistributorId = distributor.Id,
            ProductRegions = distributor.Regions?.Where(r => !r.Archived).Select(r => new IdNameModel { Id = r.Id, Name = r.Name }).ToList(),
            IsExistingUser = await userReader.GetUserWithEmail(email, cancellationToken).ConfigureAwait(false) != null,
            Account = new AccountSummaryModel { Id = account.Id, Customer = account.Customer, License = account.License },
            IsAccountCustomerEmail = string.Equals(account.Customer?.Email, email, StringComparison.OrdinalIgnoreCase),
            EmailAlreadyExistInAccount = emailAlreadyExistInAccount
        };
    }

    /// <summary>
    /// Reuses one query object across pages, changing only its page parameters, and hands the
    /// not-found message to the iterator.
    /// </summary>
    private async Task<ClientModel> GetSingleAsync(ClientGetAllQuery getAllQuery, string notFoundMessage, CancellationToken cancellationToken)
    {
        RequiredStringValidator.Validate(getAllQuery.AccountId, nameof(getAllQuery.AccountId));
        return await AggregateReaderIterator.GetSingleAsync(async p =>
        {
            getAllQuery.PageParameters = p;
            return await clientReader.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
        }, notFoundMessage).ConfigureAwait(false);
    }

    /// <summary>
    /// A client without PersonInfo or ContactInfo gets null Name, Email and Phone instead of an
    /// exception.
    /// </summary>
    private static ClientSummaryModel Map(ClientModel model) => new ClientSummaryModel
    {
        AccountId = model.AccountId,
        Id = model.Id,
        Image = model.Image,
        Name = model.PersonInfo?.Name,
        Email = model.ContactInfo?.Email,
        Phone = model.ContactInfo?.Phone,
        IsFavorite = model.IsFavorite
    };
}
