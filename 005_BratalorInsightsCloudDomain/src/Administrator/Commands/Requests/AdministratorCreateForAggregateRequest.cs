/*
 * Carries resolved create data for the aggregate constructor: roles, the linked user id and
 * contact info, built by the command handler once the user is found or created.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Administrator.Models;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Commands.Requests
{
    public class AdministratorCreateForAggregateRequest : IAdministratorRequest, IAggregateRequest
    {
        public IEnumerable<AdministratorRoleEnum> Roles { get; set; }

        [Required]
        public string UserId { get; set; }

        [Required]
        public AdministratorContactInfoModel ContactInfo { get; set; }
    }
}
