/*
 * Describes an edit to an administrator: replacement roles, a required name and the archived flag.
 * AdministratorAggregate.Apply copies all three, so any roles left out become null on the
 * aggregate.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.Administrator.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Commands.Requests
{
    public class AdministratorChangeRequest : IAdministratorRequest, IAggregateRequest
    {
        public IEnumerable<AdministratorRoleEnum> Roles { get; set; }

        [Required]
        public PersonNameModel Name { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}
