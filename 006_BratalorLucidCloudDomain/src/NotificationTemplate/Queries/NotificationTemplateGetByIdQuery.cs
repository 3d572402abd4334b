using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Queries
{
    /// <summary>
    /// Fetches the template by id alone; UseCache starts out false, as in the versioned query.
    /// </summary>
    public class NotificationTemplateGetByIdQuery
    {
        public NotificationTemplateGetByIdQuery()
        {
            UseCache = false;
        }

        [Identifier("NotificationTemplates")]
        public string Id { get; set; }

        /// <summary>
        /// The language the result should be returned in, default should be set automatically from current language if not otherwise provided
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Force ignoring cache
        /// </summary>
        public bool UseCache { get; set; }
    }
}
