/*
 * One category entry in a change request; Name is required.
 */
namespace Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands.Requests
{
    using System.ComponentModel.DataAnnotations;

    public class PhysicalProductCategoryCreateRequest
    {
        /// <summary>
        /// Left null for a new category; the aggregate writes the assigned numeric id back here.
        /// </summary>
        public string Id { get; set; }

        [Required]
        public string Name { get; set; }
    }
}
