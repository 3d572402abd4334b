/*
 * Reads and writes account appointment settings in the Insights store. The list query runs
 * InsightsReading.Find and then narrows the result by last-modified date in memory. The lower
 * bound is inclusive and the upper bound exclusive, so two ranges that meet at one instant never
 * both count the same document.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.AccountAppointmentSetting;

public class AccountAppointmentSettingReader : IAccountAppointmentSettingReader
{
    private readonly InsightsStore store;

    public AccountAppointmentSettingReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The query itself is passed as the identifier. AccountEmailReader differs here, because it
    /// builds an identifier from its query's fields first.
    /// </summary>
    public Task<AccountAppointmentSettingModel> HandleAsync(AccountAppointmentSettingGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AccountAppointmentSettingModel>(store, query));

    /// <summary>The convention's filters, and the blob dates: a document's last change.</summary>
    public Task<PagedResult<AccountAppointmentSettingModel>> HandleAsync(AccountAppointmentSettingGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<AccountAppointmentSettingModel>(store, query, all => all.Where(m =>
            (query.BlobModifiedOnOrAfter == null || m.AggregateInfo.LastModifiedDate >= query.BlobModifiedOnOrAfter)
            && (query.BlobModifiedBefore == null || m.AggregateInfo.LastModifiedDate < query.BlobModifiedBefore))));
}

/// <summary>
/// Writes appointment settings through the generic aggregate repository into the Insights store.
/// </summary>
public class AccountAppointmentSettingRepository : AggregateRepository<AccountAppointmentSettingIdentifier, AccountAppointmentSettingAggregate, AccountAppointmentSettingModel>, IAccountAppointmentSettingRepository
{
    public AccountAppointmentSettingRepository(InsightsStore store)
        : base(store)
    {
    }
}
