/*
 * Provides the remote user repository, taking all storage behaviour from AggregateRepository over
 * LucidStore and passing the remote user request type as well.
 */
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Aggregate;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.RemoteUser;

public class RemoteUserRepository : AggregateRepository<RemoteUserIdentifier, RemoteUserAggregate, RemoteUserModel, IRemoteUserRequest>, IRemoteUserRepository
{
    public RemoteUserRepository(LucidStore store)
        : base(store)
    {
    }
}
