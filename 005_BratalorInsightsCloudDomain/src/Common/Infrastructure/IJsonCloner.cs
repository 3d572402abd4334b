/*
 * Generic contract returning a clone of an object, typed as the same T.
 */
#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface IJsonCloner
    {
        T Clone<T>(T obj);
    }
}
