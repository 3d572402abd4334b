/*
 * Reads notification templates from LucidStore in three ways: the current template by id through
 * QueryFilter.GetById, a given version through Versions.Get, and a page through LucidQuery.Find.
 * The page filter keeps a template when BlobModifiedOnOrAfter is unset, or when its aggregate
 * last-modified date is on or after that cut-off. A template without AggregateInfo counts as
 * DateTime.MinValue, so it is dropped whenever the filter is set. For example, a noon cut-off
 * keeps a template modified at noon and drops one modified at 11:59.
 */
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.NotificationTemplate;

public class NotificationTemplateReader : INotificationTemplateReader
{
    private readonly LucidStore store;

    public NotificationTemplateReader(LucidStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// Returns the current stored template rather than a past version. The result is wrapped in a
    /// completed task, so the token is unused.
    /// </summary>
    public Task<NotificationTemplateModel> HandleAsync(NotificationTemplateGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<NotificationTemplateModel>(store, query));

    /// <summary>The template as it stood at that version (kept by the repository, see Versions).</summary>
    public Task<NotificationTemplateModel> HandleAsync(NotificationTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(Versions.Get<NotificationTemplateModel>(store, query));

    /// <summary>BlobModifiedOnOrAfter: the template's text changed on or after it.</summary>
    public Task<PagedResult<NotificationTemplateModel>> HandleAsync(NotificationTemplateGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<NotificationTemplateModel>(store, query,
            t => query.BlobModifiedOnOrAfter == null || LucidQuery.Modified(t) >= query.BlobModifiedOnOrAfter));
}
