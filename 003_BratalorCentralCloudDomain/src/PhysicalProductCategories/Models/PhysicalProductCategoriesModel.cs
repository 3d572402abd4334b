/*
 * Aggregate model for the whole category list. It holds the aggregate id, ETag and aggregate info,
 * the categories and the integer counter NextCategoryId.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Models
{
    public class PhysicalProductCategoriesModel : IAggregateModel
    {
        public PhysicalProductCategoriesModel()
        {
            // A newly constructed model starts NextCategoryId at 1 rather than the int default of
            // 0.
            NextCategoryId = 1;
        }

        [Required]
        public string? Id { get; set; }

        public string? ETag { get; set; }

        public AggregateInfoModel? AggregateInfo { get; set; }

        public IEnumerable<PhysicalProductCategoryModel>? Categories { get; set; }

        [Required]
        public int NextCategoryId { get; set; }
    }
}
