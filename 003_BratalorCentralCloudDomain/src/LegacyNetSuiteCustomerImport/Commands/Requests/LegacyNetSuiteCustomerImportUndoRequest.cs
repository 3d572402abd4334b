/*
 * Marker payload with no fields that asks for an import to be undone.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests
{
    public class LegacyNetSuiteCustomerImportUndoRequest : ILegacyNetSuiteCustomerImportRequest { }
}
