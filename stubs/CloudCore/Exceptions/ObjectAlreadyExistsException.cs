// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Exceptions;

public class ObjectAlreadyExistsException : Exception
{
    public ObjectAlreadyExistsException()
    {
    }

    public ObjectAlreadyExistsException(string message)
        : base(message)
    {
    }

    public ObjectAlreadyExistsException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
