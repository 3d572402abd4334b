/*
 * Names a device-user aggregate by id, optionally with an ETag, and marks the id with the same
 * "DeviceUsers" identifier attribute the aggregate carries.
 */
namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Commands;

using ZettaVision.CloudCore.Domain;

public class DeviceUserIdentifier : AggregateIdentifier
{
    public DeviceUserIdentifier()
    {
    }

    public DeviceUserIdentifier(string id)
    {
        this.Id = id;
    }

    public DeviceUserIdentifier(string id, string eTag)
    {
        this.Id = id;
        this.ETag = eTag;
    }

    [Identifier("DeviceUsers")]
    public sealed override string Id { get; set; }
}
