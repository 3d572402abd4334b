namespace Bratalor.Central.Cloud.Domain.Common
{
    /// <summary>
    /// Error names put on an exception's data under "Error", for callers to tell failures apart.
    /// </summary>
    public enum ExceptionErrorsEnum
    {
        NameAlreadyExists
    }
}
