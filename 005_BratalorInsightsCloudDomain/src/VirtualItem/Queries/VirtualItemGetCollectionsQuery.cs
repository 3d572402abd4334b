/*
 * Queries the collections linked to a required Id, with an optional language.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Queries
{
    public class VirtualItemGetCollectionsQuery
    {
        [Required]
        public string Id { get; set; }
        public string Language { get; set; }
    }
}
