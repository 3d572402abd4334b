/*
 * Holds one category's Id and Name, both marked Required for DataAnnotations validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Models
{
    public class PhysicalProductCategoryModel
    {
        [Required]
        public string? Id { get; set; }

        [Required]
        public string? Name { get; set; }
    }
}
