using Bratalor.Insights.Cloud.Domain.Migration.Aggregate;
using Bratalor.Insights.Cloud.Domain.Migration.Commands;
using Bratalor.Insights.Cloud.Domain.Migration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.Migration.Infrastructure
{
    /// <summary>
    /// Loads and saves Migration aggregates.
    /// </summary>
    public interface IMigrationRepository : IAggregateRepository<MigrationIdentifier, MigrationAggregate, MigrationModel>
    {
    }
}
