/*
 * Holds the image URL returned after an item image upload.
 */
namespace Bratalor.Central.Cloud.Domain.LibraryRequest.Models
{
    public class LibraryRequestItemUploadImageResponseModel
    {
        public string ImageUrl { get; set; }
    }
}
