/*
 * Empty request that only has to be non-null; the employee to remove comes from the identifier.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Commands.Requests
{
    public class ProClinicEmployeeRemoveRequest : IProClinicEmployeeRequest, IAggregateRequest
    {
    }
}
