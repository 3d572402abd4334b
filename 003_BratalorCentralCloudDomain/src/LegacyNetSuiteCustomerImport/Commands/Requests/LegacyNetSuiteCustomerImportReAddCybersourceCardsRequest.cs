/*
 * Marker payload with no fields that asks for the Cybersource cards to be re-added.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests
{
    public class LegacyNetSuiteCustomerImportReAddCybersourceCardsRequest : ILegacyNetSuiteCustomerImportRequest { }
}
