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

    public Task<NotificationTemplateModel> HandleAsync(NotificationTemplateGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<NotificationTemplateModel>(store, query));

    /// <summary>The store keeps the current version only: any other version is not found.</summary>
    public async Task<NotificationTemplateModel> HandleAsync(NotificationTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken = default)
    {
        var model = await HandleAsync(new NotificationTemplateGetByIdQuery { Id = query.Id }, cancellationToken);
        return model.AggregateInfo.Version == query.Version ? model
            : throw new ObjectNotFoundException($"NotificationTemplates/{query.Id}/Versions/{query.Version} was not found.");
    }

    /// <summary>BlobModifiedOnOrAfter: the template's text changed on or after it.</summary>
    public Task<PagedResult<NotificationTemplateModel>> HandleAsync(NotificationTemplateGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<NotificationTemplateModel>(store, query,
            t => query.BlobModifiedOnOrAfter == null || LucidQuery.Modified(t) >= query.BlobModifiedOnOrAfter));
}
