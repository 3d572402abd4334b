using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Aggregate;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Infrastructure
{
    /// <summary>
    /// Loads and saves customer lucid import aggregates.
    /// </summary>
    public interface ICustomerLucidImportRepository : IAggregateRepository<CustomerLucidImportIdentifier, CustomerLucidImportAggregate, CustomerLucidImportModel>
    {
    }
}
