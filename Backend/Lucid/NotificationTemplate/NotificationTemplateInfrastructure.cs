/*
 * Provides the notification template repository. Unlike the plain aggregate repositories it
 * derives from VersionedRepository, and the reader fetches past versions through Versions.Get.
 */
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Aggregate;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.NotificationTemplate;

public class NotificationTemplateRepository : VersionedRepository<NotificationTemplateIdentifier, NotificationTemplateAggregate, NotificationTemplateModel>, INotificationTemplateRepository
{
    public NotificationTemplateRepository(LucidStore store)
        : base(store)
    {
    }
}
