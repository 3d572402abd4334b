/*
 * Wraps a notification template request of type T with the template identifier and an optional
 * user id, and passes all three to the base aggregate command unchanged.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands
{
    public class NotificationTemplateCommand<T> : AggregateCommand<NotificationTemplateIdentifier, T>
        where T : INotificationTemplateRequest
    {
        public NotificationTemplateCommand(NotificationTemplateIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
