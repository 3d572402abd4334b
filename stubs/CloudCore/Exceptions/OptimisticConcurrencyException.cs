// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Exceptions;

public class OptimisticConcurrencyException : Exception
{
    public OptimisticConcurrencyException()
    {
    }

    public OptimisticConcurrencyException(string message)
        : base(message)
    {
    }

    public OptimisticConcurrencyException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
