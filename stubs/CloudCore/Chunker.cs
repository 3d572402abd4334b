// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain;

/// <summary>
/// Splits a sequence into consecutive chunks of at most `size` items (the last may be shorter).
/// </summary>
public static class Chunker
{
    public static IEnumerable<IEnumerable<T>> ChunkBy<T>(this IEnumerable<T> source, int size)
    {
        if (source == null)
            throw new ArgumentNullException(nameof(source));
        if (size <= 0)
            throw new ArgumentOutOfRangeException(nameof(size));
        return source.Chunk(size).Select(c => (IEnumerable<T>)c.ToList()).ToList();
    }
}
