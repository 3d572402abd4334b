/*
 * Points to one notification template by id and version, both copied from a reference model; the
 * id passes Validate when it is set, while the version is stored as given.
 */
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Aggregate.Entities
{
    public class NotificationTemplateReferenceEntity
    {
        private string id;

        public NotificationTemplateReferenceEntity(NotificationTemplateReferenceModel model) 
        { 
            Id = model.Id;
            Version = model.Version;
        }

        private NotificationTemplateReferenceEntity() { }

        public string Id
        {
            get { return id; }
            private set
            {
                value.Validate(nameof(Id));
                id = value;
            }
        }
        public int Version { get; private set; }
    }
}
