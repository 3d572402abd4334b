/*
 * New values for one category. DistributorCategoryEntity.Apply copies Name, Archived and
 * ClientRestrictions from it, and a null ClientRestrictions is passed straight through.
 */
using System.ComponentModel.DataAnnotations;
 
namespace Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests
{
    public class DistributorCategoryChangeRequest : IDistributorRequest
    {
        [Required]
        public string Name { get; set; }

        public Common.Models.ClientRestrictionsModel ClientRestrictions { get; set; }

        [Required]
        public bool Archived { get; set; }

        [Required]
        public bool Published { get; set; }
    }
}
