/*
 * Holds the caller's input for creating an administrator: an email used to find or create the
 * matching user, a required name, and optional roles. The handler normalizes Email in place before
 * it uses the value.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.Administrator.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Commands.Requests
{
    public class AdministratorCreateRequest : IAdministratorRequest, IAggregateRequest
    {
        [Required]
        public string Email { get; set; }

        [Required]
        public PersonNameModel Name { get; set; }

        public IEnumerable<AdministratorRoleEnum> Roles { get; set; }
    }
}
