namespace Bratalor.Central.Cloud.Domain.LibraryRequest.Models
{
    /// <summary>
    /// Marks the library requests whose properties fill an e-mail template.
    /// </summary>
    public interface ILibraryRequestModel
    {
    }
}
