/*
 * Holds what an administrator change replaces: roles, person name and archived flag; the change
 * handler applies it to the loaded aggregate before saving.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Administrator.Models;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Commands.Requests
{
    public class AdministratorChangeRequest : IAdministratorRequest, IAggregateRequest
    {
        public IEnumerable<AdministratorRoleEnum> Roles { get; set; }

        [Required]
        public PersonNameModel PersonName { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}
