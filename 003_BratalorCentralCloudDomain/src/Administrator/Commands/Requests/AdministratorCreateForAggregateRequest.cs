/*
 * Carries what the aggregate constructor needs, filled by the create handler after the user
 * lookup: roles, the linked user id, and contact info whose email comes from the user record.
 */
namespace Bratalor.Central.Cloud.Domain.Administrator.Commands.Requests
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using ZettaVision.CloudCore.Domain.Requests;
    using Bratalor.Central.Cloud.Domain.Administrator.Models;
    using Bratalor.Central.Cloud.Domain.Common.Models;

    public class AdministratorCreateForAggregateRequest : IAdministratorRequest, IAggregateRequest
    {
        public IEnumerable<AdministratorRoleEnum> Roles { get; set; }

        [Required]
        public string UserId { get; set; }

        [Required]
        public AdministratorContactInfoModel ContactInfo { get; set; }
    }
}
