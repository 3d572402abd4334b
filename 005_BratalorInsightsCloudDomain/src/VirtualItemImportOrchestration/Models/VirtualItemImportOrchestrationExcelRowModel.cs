/*
 * One spreadsheet row as the process step reads it. Only Name is marked required, and ages are
 * nullable doubles. The handler maps empty CollectionId and ImageUrl to none and builds
 * restrictions only from the Gender, MinAge and MaxAge values present.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Models
{
    /// <summary>
    /// One row of a virtual item import spreadsheet.
    /// </summary>
    public class VirtualItemImportOrchestrationExcelRowModel
    {
        public string LegacyId { get; set; }

        public string Signature { get; set; }

        [Required]
        public string Name { get; set; }

        public GenderRestrictionEnum? Gender { get; set; }

        public double? MinAge { get; set; }

        public double? MaxAge { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }

        public string CollectionId { get; set; }
    }
}
