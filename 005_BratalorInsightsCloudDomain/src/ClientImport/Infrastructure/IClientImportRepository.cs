using Bratalor.Insights.Cloud.Domain.ClientImport.Aggregate;
using Bratalor.Insights.Cloud.Domain.ClientImport.Commands;
using Bratalor.Insights.Cloud.Domain.ClientImport.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.ClientImport.Infrastructure
{
    /// <summary>
    /// Loads and saves ClientImport aggregates.
    /// </summary>
    public interface IClientImportRepository : IAggregateRepository<ClientImportIdentifier, ClientImportAggregate, ClientImportModel>
    {
    }
}
