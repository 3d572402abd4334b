/*
 * Query for one software product: Id is Required, while Currency carries no Required attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries
{
    public class SoftwareProductGetByIdQuery
    {
        [Required]
        public string Id { get; set; }

        public string Currency { get; set; }
    }
}
