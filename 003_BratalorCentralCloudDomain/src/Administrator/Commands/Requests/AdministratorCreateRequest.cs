/*
 * Carries what a caller supplies to create an administrator: email and person name, both marked
 * required, plus roles without a Required mark. The handler normalizes Email and writes it back
 * here.
 */
namespace Bratalor.Central.Cloud.Domain.Administrator.Commands.Requests
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using ZettaVision.CloudCore.Domain.Requests;
    using Bratalor.Central.Cloud.Domain.Administrator.Models;
    using Bratalor.Central.Cloud.Domain.Common.Models;

    public class AdministratorCreateRequest : IAdministratorRequest, IAggregateRequest
    {
        [Required]
        public string Email { get; set; }

        [Required]
        public PersonNameSummaryModel PersonName { get; set; }

        public IEnumerable<AdministratorRoleEnum> Roles { get; set; }
    }
}
