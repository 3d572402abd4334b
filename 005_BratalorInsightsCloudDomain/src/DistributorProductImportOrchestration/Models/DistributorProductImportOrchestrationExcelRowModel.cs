/*
 * Holds one parsed spreadsheet row describing a distributor product. Only Name is marked required,
 * and gender and the age bounds are nullable, so blank cells can stay unset instead of taking a
 * default value.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Models
{
    public class DistributorProductImportOrchestrationExcelRowModel
    {
        public DistributorProductImportOrchestrationExcelRowModel()
        {
            // A bool already starts as false, so this only states the default: a row is not
            // archived unless it sets Archived.
            Archived = false;
        }

        public  string  LegacyId { get; set; }
        public  string  Signature { get; set; }
        
        [Required]
        public  string  Name { get; set; }
        
        public  GenderRestrictionEnum?  Gender { get; set; }
        public  double?  MinAge { get; set; }
        public  double?  MaxAge { get; set; }
        public  string  Description { get; set; }
        /// <summary>
        /// Regions and categories come as names, not ids, and may be null when the row gives none.
        /// </summary>
        public  IEnumerable<string>  RegionNames { get; set; }
        public  IEnumerable<string>  CategoryNames { get; set; }
        public  string  ImageUrl { get; set; }
        public  bool  Archived { get; set; }

    }
}
