/*
 * Keeps uploaded images and files in an in-process dictionary keyed by a generated URL. Four thin
 * repositories route physical product, promotion, library request and user uploads into it, each
 * under its own folder. InsertImage reads the stream, checks that ImageSharp can decode it, stores
 * the original as the master, and then stores a PNG copy at most 600 pixels wide. InsertFile
 * stores the bytes without any check. Both go through Keep, which builds the URL and the size,
 * length and MD5 metadata.
 */
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.LibraryRequest.Infrastructure;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Infrastructure;
using Bratalor.Central.Cloud.Domain.Promotion.Commands;
using Bratalor.Central.Cloud.Domain.Promotion.Infrastructure;
using Bratalor.Central.Cloud.Domain.User.Infrastructure;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Processing;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Backend.Central.PhysicalProduct;

/// <summary>
/// Central's image and file blobs, in memory: each upload is kept under a new URL below Central:ImageBaseUrl. Images
/// (read by ImageSharp; what it cannot read is not an image) get a master copy and an HTML copy at most 600 pixels wide.
/// </summary>
public class CentralImages
{
    private const int HtmlWidth = 600;
    /// <summary>
    /// Written only by Keep. Each URL contains a new GUID, so entries are added rather than
    /// replaced, and this class removes none.
    /// </summary>
    private readonly ConcurrentDictionary<string, byte[]> blobs = new();
    private readonly string baseUrl;

    public CentralImages(IConfiguration configuration)
    {
        // Trailing slashes are trimmed so each URL has exactly one separator: "images/" and an
        // unset value both give "images/users/{guid}.png".
        baseUrl = (configuration["Central:ImageBaseUrl"] ?? "images").TrimEnd('/');
    }

    public MasterAndHtmlImageModel InsertImage(string folder, FileStreamModel file)
    {
        // The whole stream is copied into one byte array, which is used for decoding, for the
        // stored master and for its hash.
        var bytes = Read(file);
        // An empty upload, which includes a null file or a null stream, skips decoding and reaches
        // the exception below. The using declaration disposes the image when the method returns.
        using var image = bytes.Length == 0 ? null : TryLoad(bytes);
        if (image == null)
            throw new UnsupportedMediaTypeException($"{file?.FileName} is not an image.");
        // The master is kept before the resize, so it records the original bytes, width and
        // height, not the re-encoded ones.
        var master = Keep(folder, file.FileName, bytes, image.Width, image.Height, file.ContentType);
        // Resizing with height 0 keeps the aspect ratio, so 1200×800 becomes 600×400. An image 600
        // pixels wide or narrower is not scaled but is still re-encoded as PNG below.
        if (image.Width > HtmlWidth)
            image.Mutate(x => x.Resize(HtmlWidth, 0));
        using var html = new MemoryStream();
        image.SaveAsPng(html);
        // "html.png" only supplies the ".png" extension for the URL. Width and Height are read
        // after the resize, so they describe the copy.
        return new MasterAndHtmlImageModel { Master = master, Html = Keep(folder, "html.png", html.ToArray(), image.Width, image.Height, "image/png") };
    }

    /// <summary>A file of any kind; its URL.</summary>
    public string InsertFile(string folder, FileStreamModel file) => Keep(folder, file?.FileName, Read(file), 0, 0, file?.ContentType).Url;

    /// <summary>
    /// Returns null only for the two ImageSharp exceptions for an unknown format or invalid
    /// content; any other exception reaches the caller.
    /// </summary>
    private static Image TryLoad(byte[] bytes)
    {
        try
        {
            return Image.Load(bytes);
        }
        catch (Exception e) when (e is UnknownImageFormatException or InvalidImageContentException)
        {
            return null;
        }
    }

    private static byte[] Read(FileStreamModel file)
    {
        using var copy = new MemoryStream();
        // A null file or a null stream leaves the copy empty, giving a zero-length array instead
        // of an exception.
        file?.Stream?.CopyTo(copy);
        return copy.ToArray();
    }

    /// <summary>
    /// With base "images", folder "promotions/42" and file name "photo.JPG", the URL is
    /// "images/promotions/42/" followed by 32 hex digits and ".JPG". The extension keeps its
    /// original case, and a name without an extension adds none. Md5Hash is the Base64 form of the
    /// 16-byte digest, which is 24 characters.
    /// </summary>
    private ImageReferenceModel Keep(string folder, string fileName, byte[] bytes, int width, int height, string contentType)
    {
        var reference = new ImageReferenceModel
        {
            Url = $"{baseUrl}/{folder}/{Guid.NewGuid():N}{Path.GetExtension(fileName)}",
            Width = width,
            Height = height,
            Length = bytes.Length,
            Md5Hash = Convert.ToBase64String(MD5.HashData(bytes)),
            ContentType = contentType,
        };
        // Indexer assignment stores the given array under the URL; the generated GUID makes a
        // collision with an earlier entry practically impossible.
        blobs[reference.Url] = bytes;
        return reference;
    }
}

public class PhysicalProductImageRepository : IPhysicalProductImageRepository
{
    private readonly CentralImages images;

    /// <summary>
    /// The folder includes the product id, so each product's images sit under their own path.
    /// </summary>
    public PhysicalProductImageRepository(CentralImages images) => this.images = images;

    public Task<MasterAndHtmlImageModel> InsertAsync(PhysicalProductIdentifier identifier, FileStreamModel fileStream, CancellationToken cancellationToken = default) =>
        Task.FromResult(images.InsertImage($"physicalproducts/{identifier.Id}", fileStream));
}

public class PromotionImageRepository : IPromotionImageRepository
{
    private readonly CentralImages images;

    public PromotionImageRepository(CentralImages images) => this.images = images;

    public Task<MasterAndHtmlImageModel> InsertAsync(PromotionIdentifier identifier, FileStreamModel fileStream, CancellationToken cancellationToken = default) =>
        Task.FromResult(images.InsertImage($"promotions/{identifier.Id}", fileStream));
}

public class LibraryRequestImageRepository : ILibraryRequestImageRepository
{
    private readonly CentralImages images;

    public LibraryRequestImageRepository(CentralImages images) => this.images = images;

    /// <summary>
    /// Library request uploads use InsertFile, so any kind of file is accepted, and the result is
    /// only the URL, with no image metadata.
    /// </summary>
    public Task<string> InsertAsync(FileStreamModel fileStream, CancellationToken cancellationToken = default) =>
        Task.FromResult(images.InsertFile("libraryrequests", fileStream));
}

public class UserImageRepository : IUserImageRepository
{
    private readonly CentralImages images;

    public UserImageRepository(CentralImages images) => this.images = images;

    /// <summary>
    /// Both the master and the HTML copy are still stored, but only the master URL is returned. A
    /// non-image is rejected with UnsupportedMediaTypeException, as it is for the other image
    /// uploads.
    /// </summary>
    public Task<string> InsertAsync(FileStreamModel fileStream, CancellationToken cancellationToken = default) =>
        Task.FromResult(images.InsertImage("users", fileStream).Master.Url);
}
