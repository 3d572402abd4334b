/*
 * Marker payload with no fields; the request type alone signals that an import completed.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests
{
    public class LegacyNetSuiteCustomerImportCompletedRequest : Registration.Commands.Requests.IRegistrationRequest { }
}
