using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Queries
{
    /// <summary>
    /// Filters for listing notification templates; a null Archived or BlobModifiedOnOrAfter value
    /// adds no filter on that field.
    /// </summary>
    [Identifier("NotificationTemplates")]
    public class NotificationTemplateGetAllQuery
    {
        public PageParametersModel PageParameters { get; set; }

        public bool? Archived { get; set; }

        public DateTime? BlobModifiedOnOrAfter { get; set; }

        /// <summary>
        /// The language filter, if filter is null it should return all items regardless of language, if set then only items with the given lanauge should be returned
        /// </summary>
        public string Language { get; set; }
    }
}
