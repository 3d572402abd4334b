using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Aggregate;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Infrastructure
{
    /// <summary>
    /// Loads and saves legacy NetSuite customer import aggregates.
    /// </summary>
    public interface ILegacyNetSuiteCustomerImportRepository : IAggregateRepository<LegacyNetSuiteCustomerImportIdentifier, LegacyNetSuiteCustomerImportAggregate, LegacyNetSuiteCustomerImportModel>
    {
    }
}
