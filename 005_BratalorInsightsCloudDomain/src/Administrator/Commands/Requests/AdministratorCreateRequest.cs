/*
 * Holds caller input for creating an administrator; the handler normalizes Email in place, finds
 * or creates a user by it, and copies PersonName and Roles into the aggregate request.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Administrator.Models;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Commands.Requests
{
    public class AdministratorCreateRequest : IAdministratorRequest, IAggregateRequest
    {
        [Required]
        public string Email { get; set; }

        [Required]
        public PersonNameModel PersonName { get; set; }

        public System.Collections.Generic.IEnumerable<AdministratorRoleEnum> Roles { get; set; }
    }
}
