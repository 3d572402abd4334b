/*
 * Defines the read-side shape of an administrator: its id, concurrency ETag, aggregate metadata,
 * roles, linked user id, name, contact details and archive flag. Required marks the fields that
 * validation expects to be set.
 */
using ZettaVision.CloudCore.Domain.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Administrator.Models
{
 
    /// <summary>
    /// Contact details nested inside AdministratorModel; both the person name and the email are
    /// marked required.
    /// </summary>
    public class AdministratorContactInfoModel
    {
        [Required]
        public PersonNameSummaryModel PersonName { get; set; }

        [Required]
        public string Email { get; set; }
    }
   
    public class AdministratorModel : IAggregateModel
    {
        [Required]
        public string Id { get; set; }
        public string ETag { get; set; }
        public AggregateInfoModel AggregateInfo { get; set; }
        /// <summary>
        /// Roles has no Required attribute, so it may arrive null or empty.
        /// </summary>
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
