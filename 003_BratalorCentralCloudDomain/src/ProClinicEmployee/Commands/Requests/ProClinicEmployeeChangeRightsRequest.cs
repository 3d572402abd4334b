/*
 * Carries the rights to forward as-is to the clinic-employee web client. It starts as an empty
 * collection, so an unset Rights is empty, not null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Pro.WebClient.Domain.ClinicEmployee.Models;

namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Commands.Requests
{
    public class ProClinicEmployeeChangeRightsRequest : IProClinicEmployeeRequest, IAggregateRequest
    {
        public ICollection<ClinicEmployeeRights> Rights { get; set; } = new Collection<ClinicEmployeeRights>();
    }
}
