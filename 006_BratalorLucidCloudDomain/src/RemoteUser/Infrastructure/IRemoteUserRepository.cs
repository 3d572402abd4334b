using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Aggregate;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Models;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Infrastructure;

/// <summary>
/// Loads and saves RemoteUser aggregates.
/// </summary>
public interface IRemoteUserRepository : IAggregateRepository<RemoteUserIdentifier, RemoteUserAggregate, RemoteUserModel, IRemoteUserRequest>
{
}
