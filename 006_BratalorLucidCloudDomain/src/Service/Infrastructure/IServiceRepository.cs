using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.Service.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Service.Commands;
using Bratalor.Lucid.Cloud.Domain.Service.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Service.Models;

namespace Bratalor.Lucid.Cloud.Domain.Service.Infrastructure;

/// <summary>
/// Loads and saves Service aggregates.
/// </summary>
public interface IServiceRepository : IAggregateRepository<ServiceIdentifier, ServiceAggregate, ServiceModel, IServiceRequest>
{
}
