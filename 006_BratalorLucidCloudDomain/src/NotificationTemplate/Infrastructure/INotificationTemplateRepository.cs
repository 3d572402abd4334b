using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Aggregate;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Infrastructure;

/// <summary>
/// Loads and saves NotificationTemplate aggregates.
/// </summary>
public interface INotificationTemplateRepository : IAggregateRepository<NotificationTemplateIdentifier, NotificationTemplateAggregate, NotificationTemplateModel>
{
}
