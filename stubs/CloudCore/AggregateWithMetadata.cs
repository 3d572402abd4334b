// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.Models;

namespace ZettaVision.CloudCore.Domain;

/// <summary>
/// An aggregate as loaded from the store, with the path and ETag that an update must match.
/// </summary>
public class AggregateWithMetadata<T>
{
    public AggregateWithMetadata(T aggregate, AggregateInfoModel aggregateInfo, string path, string eTag)
    {
        Aggregate = aggregate;
        AggregateInfo = aggregateInfo;
        Path = path;
        ETag = eTag;
    }

    public T Aggregate { get; }

    public AggregateInfoModel AggregateInfo { get; }

    public string Path { get; }

    public string ETag { get; }
}
