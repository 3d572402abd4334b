/*
 * Create input that carries either Email, with FirstName and LastName, or an existing UserId, plus
 * the rights. The handler requires exactly one of Email and UserId and rewrites both fields while
 * processing. Rights defaults to an empty collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Pro.WebClient.Domain.ClinicEmployee.Models;

namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Commands.Requests
{
    public class ProClinicEmployeeCreateRequest : IProClinicEmployeeRequest, IAggregateRequest
    {
        public string? Email { get; set; }

        public string? FirstName { get; set; }

        public string? LastName { get; set; }

        public string? UserId { get; set; }

        public ICollection<ClinicEmployeeRights> Rights { get; set; } = new Collection<ClinicEmployeeRights>();
    }
}
