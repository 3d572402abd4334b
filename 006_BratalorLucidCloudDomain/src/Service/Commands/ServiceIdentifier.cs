using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Service.Commands;

/// <summary>
/// Identifies one Service; the ETag is optional and inherited.
/// </summary>
public class ServiceIdentifier : AggregateIdentifier
{
    public ServiceIdentifier()
    {
    }

    public ServiceIdentifier(string id)
    {
        Id = id;
    }

    public ServiceIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    [Identifier("Services")]
    public sealed override string Id { get; set; }
}
