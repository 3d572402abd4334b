/*
 * Reads and writes account calendars in the Insights store. A single calendar is read by id
 * through QueryFilter, and a list through InsightsReading with one extra in-memory filter. Writes
 * go through the generic aggregate repository.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Models;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.AccountCalendar;

public class AccountCalendarReader : IAccountCalendarReader
{
    private readonly InsightsStore store;

    public AccountCalendarReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<AccountCalendarModel> HandleAsync(AccountCalendarGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AccountCalendarModel>(store, query));

    /// <summary>
    /// When IcsFileDirty is unset, every calendar passes. When it is set, only calendars whose
    /// IcsFile.Dirty equals it pass, and a calendar with no IcsFile fails for either value, since
    /// null never equals true or false.
    /// </summary>
    public Task<PagedResult<AccountCalendarModel>> HandleAsync(AccountCalendarGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<AccountCalendarModel>(store, query, all => all.Where(c => query.IcsFileDirty == null || c.IcsFile?.Dirty == query.IcsFileDirty)));
}

public class AccountCalendarRepository : AggregateRepository<AccountCalendarIdentifier, AccountCalendarAggregate, AccountCalendarModel>, IAccountCalendarRepository
{
    public AccountCalendarRepository(InsightsStore store)
        : base(store)
    {
    }
}
