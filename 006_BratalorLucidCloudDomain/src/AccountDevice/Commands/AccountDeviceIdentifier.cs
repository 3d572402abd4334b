/*
 * Identifies one account device by its id and, optionally, an ETag. The Identifier attribute on Id
 * associates it with "AccountDevices".
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Commands;

public class AccountDeviceIdentifier : AggregateIdentifier
{
    public AccountDeviceIdentifier()
    {
    }

    public AccountDeviceIdentifier(string id)
    {
        Id = id;
    }
    
    public AccountDeviceIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    [Identifier("AccountDevices")] public sealed override string Id { get; set; }
}
