using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.Scan.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Scan.Commands;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Infrastructure;

/// <summary>
/// Loads and saves Scan aggregates.
/// </summary>
public interface IScanRepository : IAggregateRepository<ScanIdentifier, ScanAggregate, ScanModel>
{
}
