using Bratalor.Central.Cloud.Domain.CustomerProImport.Aggregate;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Infrastructure
{
    /// <summary>
    /// Loads and saves customer pro import aggregates.
    /// </summary>
    public interface ICustomerProImportRepository : IAggregateRepository<CustomerProImportIdentifier, CustomerProImportAggregate, CustomerProImportModel>
    {
    }
}
