/*
 * Serves administrator reads by passing them to the administrator reader, adding a check first
 * where one is needed. A lookup by user id runs a list query filtered on that user and expects
 * exactly one match across its pages. The "with details" variants first run the matching plain
 * query, then look up each administrator's user and attach a summary of it. Event queries load the
 * administrator through a callback and list its events, and the detailed form adds details from
 * the account and administrator readers.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Queries;
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Administrator.Models;
using Bratalor.Lucid.Cloud.Domain.Common;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Queries;

/// <summary>
/// Reads administrators; the "with details" variants add a summary of each one's sign-in user.
/// </summary>
public class AdministratorQueryHandler : IAdministratorQueryHandler
{
    private readonly IAdministratorReader administratorReader;
    /// <summary>
    /// Used only to add details to events.
    /// </summary>
    private readonly IAccountReader accountReader;
    private readonly IAggregateEventReader aggregateEventReader;
    private readonly IUserReader userReader;

    public AdministratorQueryHandler(IAdministratorReader administratorReader, IAccountReader accountReader, IAggregateEventReader aggregateEventReader, IUserReader userReader)
    {
        this.administratorReader = administratorReader;
        this.accountReader = accountReader;
        this.aggregateEventReader = aggregateEventReader;
        this.userReader = userReader;
    }

    public async Task<AdministratorModel> HandleAsync(AdministratorGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        // A missing id fails here, before the reader is called.
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));
        return await administratorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    public async Task<AdministratorModel> HandleAsync(AdministratorGetByUserIdQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.UserId, nameof(query.UserId));
        // One query object is reused across pages; the callback overwrites its page parameters on
        // each call, and the message is used when no administrator matches.
        var getAllQuery = new AdministratorGetAllQuery { UserId = query.UserId };
        return await AggregateReaderIterator.GetSingleAsync(async p =>
        {
            getAllQuery.PageParameters = p;
            return await administratorReader.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
        }, "Administrator with UserId " + query.UserId + " not found").ConfigureAwait(false);
    }

    public async Task<PagedResult<AdministratorModel>> HandleAsync(AdministratorGetAllQuery query, CancellationToken cancellationToken = default)
    {
        // Passed through as is, with none of the checks the single-item queries make.
        return await administratorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    public async Task<AdministratorWithDetailsModel> HandleAsync(AdministratorGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        // Goes through the by-id handler, so an empty id is rejected the same way.
        var administrator = await HandleAsync(new AdministratorGetByIdQuery { Id = query.Id }, cancellationToken).ConfigureAwait(false);
        return await MapAsync(administrator, cancellationToken).ConfigureAwait(false);
    }

    public async Task<PagedResult<AdministratorWithDetailsModel>> HandleAsync(AdministratorGetAllWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        // Paging comes from the plain list unchanged; each item costs one user lookup.
        var baseResult = await HandleAsync(query.Query ?? new AdministratorGetAllQuery(), cancellationToken).ConfigureAwait(false);
        var items = new List<AdministratorWithDetailsModel>();
        // A page with null Items gives an empty list rather than an error.
        foreach (var administrator in baseResult.Items ?? Enumerable.Empty<AdministratorModel>())
        {
            items.Add(await MapAsync(administrator, cancellationToken).ConfigureAwait(false));
        }

        // Count and continuation token come from the plain list, so paging through the detailed
        // list matches paging through the plain one.
        return new PagedResult<AdministratorWithDetailsModel> { Items = items, ContinuationToken = baseResult.ContinuationToken, Count = baseResult.Count };
    }

    public async Task<PagedResult<AggregateEventModel>> HandleAsync(AdministratorGetAllEventsQuery query, CancellationToken cancellationToken = default)
    {
        // The administrator is loaded through a callback, handed to the event reader with the
        // query's order and paging.
        return await aggregateEventReader.GetAllAsync(() => administratorReader.HandleAsync(new AdministratorGetByIdQuery { Id = query.Id }, cancellationToken), query, query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
    }

    public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(AdministratorGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        var events = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(accountReader, administratorReader, events, cancellationToken).ConfigureAwait(false);
    }

    private async Task<AdministratorWithDetailsModel> MapAsync(AdministratorModel administrator, CancellationToken cancellationToken)
    {
        // One user lookup per administrator, so a page of 20 costs 20 extra reads.
        var user = await userReader.HandleAsync(new UserGetByIdQuery { Id = administrator.UserId }, cancellationToken).ConfigureAwait(false);
        return new AdministratorWithDetailsModel { Administrator = administrator, User = UserMapper.Map(user) };
    }
}
