/*
 * Wraps a clinic-employee request with the employee identifier and acting user id. All three are
 * passed to the aggregate command base, and T must implement IProClinicEmployeeRequest.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ProClinicEmployee.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Commands;

public class ProClinicEmployeeCommand<T> : AggregateCommand<ProClinicEmployeeIdentifier, T>
        where T : IProClinicEmployeeRequest
{
    public ProClinicEmployeeCommand(ProClinicEmployeeIdentifier identifier, T request, string userId) :
        base(identifier, request, userId)
    { }
}
