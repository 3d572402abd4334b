using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Aggregate;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Infrastructure
{
    /// <summary>
    /// Loads and saves customer net suite import aggregates.
    /// </summary>
    public interface ICustomerNetSuiteImportRepository : IAggregateRepository<CustomerNetSuiteImportIdentifier, CustomerNetSuiteImportAggregate, CustomerNetSuiteImportModel>
    {
    }
}
