/*
 * Queries by legacy identifier, and LegacyId is marked Required for annotation validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Queries
{
    public class VirtualItemGetByLegacyIdQuery
    {
        [Required]
        public string LegacyId { get; set; }
    }
}
