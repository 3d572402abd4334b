/*
 * Read model for one administrator, returned by the repository and readers: id, ETag, aggregate
 * info, roles, linked user id, name, contact info and archived flag. A change command needs a
 * non-empty ETag in its identifier, and this model exposes one.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Models
{
    public class AdministratorModel : IAggregateModel
    {
        [Required]
        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }
        
        public IEnumerable<AdministratorRoleEnum> Roles { get; set; }


        [Required]
        public string UserId { get; set; }

        [Required]
        public string Name { get; set; }


        [Required]
        public AdministratorContactInfoModel ContactInfo { get; set; }

        [Required]
        public bool Archived { get; set; }

    }
}
