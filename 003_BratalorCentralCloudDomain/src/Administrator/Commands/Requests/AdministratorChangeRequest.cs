/*
 * Carries the changes for an existing administrator. The aggregate's Apply replaces roles, person
 * name and the archived flag from it and recomputes Name, while the stored email is kept.
 */
namespace Bratalor.Central.Cloud.Domain.Administrator.Commands.Requests
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using ZettaVision.CloudCore.Domain.Requests;
    using Bratalor.Central.Cloud.Domain.Administrator.Models;
    using Bratalor.Central.Cloud.Domain.Common.Models;

    public class AdministratorChangeRequest : IAdministratorRequest, IAggregateRequest
    {
        public IEnumerable<AdministratorRoleEnum> Roles { get; set; }

        [Required]
        public PersonNameSummaryModel PersonName { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}
