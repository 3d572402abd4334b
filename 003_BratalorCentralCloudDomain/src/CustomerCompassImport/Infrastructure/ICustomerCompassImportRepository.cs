using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Aggregate;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Infrastructure
{
    /// <summary>
    /// Loads and saves customer compass import aggregates.
    /// </summary>
    public interface ICustomerCompassImportRepository : IAggregateRepository<CustomerCompassImportIdentifier, CustomerCompassImportAggregate, CustomerCompassImportModel>
    {
    }
}
