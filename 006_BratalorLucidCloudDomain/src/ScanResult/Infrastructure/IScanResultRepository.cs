using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Aggregate;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Commands;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Models;

namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Infrastructure;

/// <summary>
/// Loads and saves ScanResult aggregates.
/// </summary>
public interface IScanResultRepository : IAggregateRepository<ScanResultIdentifier, ScanResultAggregate, ScanResultModel>
{
}
