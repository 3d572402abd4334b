using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Aggregate;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImport.Infrastructure
{
    /// <summary>
    /// Loads and saves insights account import aggregates.
    /// </summary>
    public interface IInsightsAccountImportRepository : IAggregateRepository<InsightsAccountImportIdentifier, InsightsAccountImportAggregate, InsightsAccountImportModel>
    {
    }
}
