/*
 * Holds the id of one legacy NetSuite customer import record, tagged with the
 * "LegacyNetSuiteCustomerImports" identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Queries
{
    public class LegacyNetSuiteCustomerImportGetByIdQuery
    {
        [Identifier("LegacyNetSuiteCustomerImports")]
        public string Id { get; set; }
    }
}
