/*
 * Identifies an email template by Id, with an optional ETag that the change and archive handlers
 * require. Id is sealed and carries the EmailTemplates identifier attribute.
 */
using ZettaVision.CloudCore.Domain;


namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands
{
    public class EmailTemplateIdentifier : AggregateIdentifier
    {
        public EmailTemplateIdentifier()
        {
        }

        public EmailTemplateIdentifier(string id)
        {
            this.Id = id;
        }

        public EmailTemplateIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        [IdentifierAttribute("EmailTemplates")]
        public sealed override string Id { get; set; }
    }
}
