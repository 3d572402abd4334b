// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Exceptions;

/// <summary>
/// Adds a key and value to an exception's Data and returns the same exception, so calls can be chained and thrown.
/// </summary>
public static class ExceptionDataHelper
{
    public static T AddToData<T>(this T exception, string key, object value = null)
        where T : Exception
    {
        exception.Data[key] = value;
        return exception;
    }
}
