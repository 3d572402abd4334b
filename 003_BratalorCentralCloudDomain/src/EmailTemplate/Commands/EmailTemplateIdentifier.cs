/*
 * Names an email template by its id and, optionally, an ETag. The change and archive handlers
 * require the ETag, while the add handler uses only the id.
 */
using System;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Commands
{
    public class EmailTemplateIdentifier : AggregateIdentifier
    {
        public EmailTemplateIdentifier() { }

        public EmailTemplateIdentifier(string id)
        {
            this.Id = id;
        }

        public EmailTemplateIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        [Identifier("EmailTemplates")]
        public sealed override String Id { get; set; }
    }
}
