/*
 * Identifies a notification template by id, optionally with an ETag; the id is tagged with the
 * same NotificationTemplates collection name that the aggregate's Id uses.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands
{
    public class NotificationTemplateIdentifier : AggregateIdentifier
    {
        public NotificationTemplateIdentifier()
        { }

        public NotificationTemplateIdentifier(string id)
        {
            Id = id;
        }

        public NotificationTemplateIdentifier(string id, string eTag) : this(id)
        {
            this.ETag = eTag;
        }

        [IdentifierAttribute(collectionName: "NotificationTemplates")]
        public override sealed string Id { get; set; }
    }
}
