/*
 * Reads reminders from LucidStore, one by id or as a page narrowed by each reminder's target.
 */
using Bratalor.Lucid.Cloud.Domain.Reminder.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Reminder.Models;
using Bratalor.Lucid.Cloud.Domain.Reminder.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Reminder;

public class ReminderReader : IReminderReader
{
    private readonly LucidStore store;

    public ReminderReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<ReminderModel> HandleAsync(ReminderGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ReminderModel>(store, query));

    /// <summary>
    /// AccountId, ClientId and ScanId are each ignored when null and otherwise must equal the
    /// target's value. A reminder with no Target fails any set filter, since the null-conditional
    /// yields null. For example, AccountId "5" with ScanId "9" keeps only reminders whose target
    /// matches both.
    /// </summary>
    public Task<PagedResult<ReminderModel>> HandleAsync(ReminderGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<ReminderModel>(store, query,
            r => (query.AccountId == null || r.Target?.AccountId == query.AccountId)
                && (query.ClientId == null || r.Target?.ClientId == query.ClientId)
                && (query.ScanId == null || r.Target?.ScanId == query.ScanId)));
}
