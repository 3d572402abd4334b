/*
 * Carries what the administrator aggregate constructor needs: roles, the resolved user ID and the
 * name. The command handler builds it from a create request once it has found or created the user.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.Administrator.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Commands.Requests
{
    public class AdministratorCreateForAggregateRequest : IAdministratorRequest, IAggregateRequest
    {
        public IEnumerable<AdministratorRoleEnum> Roles { get; set; }

        [Required]
        public string UserId { get; set; }

        public PersonNameModel Name { get; set; }
    }
}
