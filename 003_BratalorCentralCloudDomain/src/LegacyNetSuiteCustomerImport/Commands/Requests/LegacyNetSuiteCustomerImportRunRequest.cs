/*
 * Marker payload with no fields that asks for an import to run.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests
{
    public class LegacyNetSuiteCustomerImportRunRequest : ILegacyNetSuiteCustomerImportRequest { }
}
