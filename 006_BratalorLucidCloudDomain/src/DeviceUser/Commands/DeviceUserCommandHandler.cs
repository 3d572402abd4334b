/*
 * Carries out device-user commands against the repository. Add-or-refresh loads the user and
 * applies the device, creating the user when none exists. Remove-device drops one device, or
 * deletes the user when that device is its only one. Remove deletes the user outright. Each
 * handler first sets the ETag on the caller's identifier object to null.
 */
namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands;

using Bratalor.Lucid.Cloud.Domain.DeviceUser.Aggregate;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Models;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

public class DeviceUserCommandHandler : IDeviceUserCommandHandler
{
    private readonly IDeviceUserRepository deviceUserRepository;
    private readonly IDeviceUserQueryHandler deviceUserQueryHandler;

    public DeviceUserCommandHandler(IDeviceUserRepository deviceUserRepository, IDeviceUserQueryHandler deviceUserQueryHandler)
    {
        this.deviceUserRepository = deviceUserRepository;
        this.deviceUserQueryHandler = deviceUserQueryHandler;
    }

    public async Task<DeviceUserModel> HandleAsync(DeviceUserCommand<DeviceUserAddOrDeviceAddOrRefreshRequest> command, CancellationToken cancellationToken = default)
    {
        command.Identifier.ETag = null;

        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        try
        {
            // LoadAsync throwing ObjectNotFoundException sends control to the insert branch below.
            var aggregateWithMetadata = await this.deviceUserRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // The incoming request is turned into the aggregate's own add-or-refresh request with
            // the same device id.
            aggregateWithMetadata.Aggregate.Apply(new DeviceUserDeviceAddOrRefreshRequest { DeviceId = command.Request.DeviceId });
            return await this.deviceUserRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            // The newly created user is seeded with this one device.
            var aggregate = new DeviceUserAggregate(command.Identifier, new DeviceUserAddRequest { DeviceId = command.Request.DeviceId });
            return await this.deviceUserRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }
    }

    public async Task HandleAsync(DeviceUserCommand<DeviceUserRemoveDeviceRequest> command, CancellationToken cancellationToken = default)
    {
        command.Identifier.ETag = null;

        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        AggregateWithMetadata<DeviceUserAggregate> aggregateWithMetadata;

        try
        {
            aggregateWithMetadata = await this.deviceUserRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            // Removing a device from a user that does not exist is silently ignored.
            return;
        }

        // Applying the removal to a user whose only device is this one would leave Devices empty,
        // which the aggregate rejects, so the user is deleted instead. If the only device has a
        // different id, control falls through, Apply finds no match, and the unchanged aggregate
        // is still updated.
        if (aggregateWithMetadata.Aggregate.Devices.Count() == 1 && aggregateWithMetadata.Aggregate.Devices.Single().Id == command.Request.DeviceId)
        {
            await this.deviceUserRepository.DeleteAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            return;
        }

        // For a user with devices A and B, removing A leaves just B, and LastRefreshDate is reset.
        aggregateWithMetadata.Aggregate.Apply(command.Request);

        await this.deviceUserRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
    }

    public async Task HandleAsync(DeviceUserCommand<DeviceUserRemoveRequest> command, CancellationToken cancellationToken = default)
    {
        command.Identifier.ETag = null;

        // The user is deleted without being loaded first.
        await this.deviceUserRepository.DeleteAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
    }
}
