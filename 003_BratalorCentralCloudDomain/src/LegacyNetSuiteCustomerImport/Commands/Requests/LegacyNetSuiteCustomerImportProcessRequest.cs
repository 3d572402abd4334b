/*
 * Marker payload with no fields that asks for an import to be processed.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests
{
    public class LegacyNetSuiteCustomerImportProcessRequest : ILegacyNetSuiteCustomerImportRequest { }
}
