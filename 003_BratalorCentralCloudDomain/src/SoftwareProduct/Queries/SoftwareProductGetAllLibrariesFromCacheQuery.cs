/*
 * Query for the libraries of one software product, read from the cache; Id is Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries
{
    public class SoftwareProductGetAllLibrariesFromCacheQuery
    {
        [Required]
        public string Id { get; set; }
    }
}
