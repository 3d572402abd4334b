/*
 * Input for a new category; the aggregate assigns its id. ClientRestrictions may be null, which
 * leaves the category without restrictions.
 */
using System.ComponentModel.DataAnnotations;
 

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests
{
    public class DistributorCreateCategoryRequest : IDistributorRequest
    {
        [Required]
        public string Name { get; set; }
         
        public Common.Models.ClientRestrictionsModel ClientRestrictions { get; set; }
    }
}
