/*
 * Maps a source object into a different result type, and compares two possibly null objects for
 * equality.
 */
#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface IJsonMapper
    {
        TResult Map<TResult, TSource>(TSource obj);
        bool CompareEqual(object? objectA, object? objectB);
    }
}
