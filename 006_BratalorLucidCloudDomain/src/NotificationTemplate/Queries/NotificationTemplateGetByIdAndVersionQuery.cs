using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Queries
{
    /// <summary>
    /// Fetches one version of a template; the Identifier attributes name the NotificationTemplates
    /// and Versions segments of its key.
    /// </summary>
    public class NotificationTemplateGetByIdAndVersionQuery
    {
        public NotificationTemplateGetByIdAndVersionQuery()
        {
            // The constructor sets caching off, so callers must set UseCache to true to allow it.
            UseCache = false;
        }

        [Identifier("NotificationTemplates")]
        public string Id { get; set; }

        [Identifier("Versions")]
        public int Version { get; set; }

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
