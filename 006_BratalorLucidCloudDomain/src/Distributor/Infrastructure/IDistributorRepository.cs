using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.Distributor.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Distributor.Commands;
using Bratalor.Lucid.Cloud.Domain.Distributor.Models;
using Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Infrastructure;

/// <summary>
/// Loads and saves Distributor aggregates.
/// </summary>
public interface IDistributorRepository : IAggregateRepository<DistributorIdentifier, DistributorAggregate, DistributorModel, IDistributorRequest>
{
}
