// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain;

public abstract class AggregateIdentifier
{
    protected AggregateIdentifier()
    {
    }

    public virtual string Id { get; set; }

    public string ETag { get; set; }
}
