/*
 * Empty request that marks an import completed; the aggregate performs every precondition check.
 */
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands.Requests
{
    public class PaymentPlanImportCompletedRequest : IRegistrationRequest
    {
        // Nothing yet
    }
}
