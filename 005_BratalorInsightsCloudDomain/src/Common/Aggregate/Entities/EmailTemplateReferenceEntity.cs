/*
 * Copies a template id and version number from a model into properties that only this class can
 * set.
 */
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Common.Aggregate.Entities
{
    /// <summary>
    /// Points at one version of an e-mail template.
    /// </summary>
    public class EmailTemplateReferenceEntity
    {
        /// <summary>
        /// Private, so code outside the class can only build one from a model.
        /// </summary>
        private EmailTemplateReferenceEntity()
        {
        }

        /// <summary>
        /// Reads the model without a null check, so a null model throws NullReferenceException.
        /// </summary>
        public EmailTemplateReferenceEntity(EmailTemplateReferenceModel model)
        {
            this.Id = model.Id;
            this.Version = model.Version;
        }

        public string Id { get; private set; }

        public int Version { get; private set; }
    }
}
