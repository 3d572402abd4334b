/*
 * Keeps uploaded images in memory, keyed by a freshly built URL, together with their reference
 * metadata. The entity-specific repositories choose a folder and call Insert, and client images
 * can later be checked with Find against their account's folder. Insert rejects anything
 * ImageSharp cannot identify, and Find accepts only URLs that were issued for the requested
 * folder.
 */
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Bratalor.Lucid.Cloud.Domain.Client.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Service.Commands;
using Bratalor.Lucid.Cloud.Domain.Service.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.System.Commands;
using Bratalor.Lucid.Cloud.Domain.System.Infrastructure;
using SixLabors.ImageSharp;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Common;

/// <summary>
/// Lucid's image blobs, in memory: each upload is kept under a new URL below Lucid:ImageBaseUrl, with its size,
/// width and height (read by ImageSharp; what it cannot read is not an image) and MD5 hash.
/// </summary>
public class LucidImages
{
    /// <summary>
    /// Keyed by the full URL returned to the caller, so a lookup needs the exact URL string that
    /// Insert produced.
    /// </summary>
    private readonly ConcurrentDictionary<string, (byte[] Bytes, ImageReferenceModel Reference)> images = new();
    private readonly string baseUrl;

    public LucidImages(IConfiguration configuration)
    {
        // The base defaults to images, and a trailing slash is trimmed so URLs get exactly one
        // slash: images/ becomes images.
        baseUrl = (configuration["Lucid:ImageBaseUrl"] ?? "images").TrimEnd('/');
    }

    /// <summary>
    /// The whole upload is buffered before inspection. A null file or null stream counts as empty
    /// and is rejected the same way as an unreadable image. For example, folder accounts/7/clients
    /// and file logo.png give images/accounts/7/clients/ followed by 32 hex digits and .png.
    /// </summary>
    public ImageReferenceModel Insert(string folder, FileStreamModel file)
    {
        using var copy = new MemoryStream();
        file?.Stream?.CopyTo(copy);
        var bytes = copy.ToArray();
        // Zero bytes skip Identify and go straight to the rejection path; Identify returns null
        // for data it cannot recognize.
        var info = bytes.Length == 0 ? null : Image.Identify(bytes, out var format);
        if (info == null)
            throw new UnsupportedMediaTypeException($"{file?.FileName} is not an image.");
        var reference = new ImageReferenceModel
        {
            Url = $"{baseUrl}/{folder}/{Guid.NewGuid():N}{Path.GetExtension(file.FileName)}",
            Width = info.Width,
            Height = info.Height,
            Length = bytes.Length,
            Md5Hash = Convert.ToBase64String(MD5.HashData(bytes)),
            ContentType = file.ContentType ?? Image.DetectFormat(bytes)?.DefaultMimeType,
        };
        // Each upload gets a new GUID, so re-uploading identical bytes stores a second copy under
        // a different URL.
        images[reference.Url] = (bytes, reference);
        return reference;
    }

    /// <summary>The reference of an image stored under the folder, or null for no URL.</summary>
    public ImageReferenceModel Find(string url, string folder)
    {
        // A null or empty URL means no image and returns null instead of failing validation.
        if (string.IsNullOrEmpty(url))
            return null;
        // The URL must both begin with this folder's prefix and have been stored; otherwise
        // ArgumentException is thrown. So an image uploaded for one account does not validate for
        // another account.
        return url.StartsWith($"{baseUrl}/{folder}/") && images.TryGetValue(url, out var image) ? image.Reference
            : throw new ArgumentException($"{url} is not an image of {folder}.", nameof(url));
    }
}

/// <summary>
/// Client images live in a folder per account, and validation checks that same folder, so a URL
/// from another account or entity is refused.
/// </summary>
public class ClientImageRepository : IClientImageRepository
{
    private readonly LucidImages images;

    public ClientImageRepository(LucidImages images)
    {
        this.images = images;
    }

    public Task<ImageReferenceModel> InsertAsync(string accountId, FileStreamModel fileStream, CancellationToken cancellationToken = default) =>
        Task.FromResult(images.Insert($"accounts/{accountId}/clients", fileStream));

    public Task<ImageReferenceModel> ValidateAndGetImageReferenceAsync(string url, string accountId, CancellationToken cancellationToken = default) =>
        Task.FromResult(images.Find(url, $"accounts/{accountId}/clients"));
}

public class DistributorProductImageRepository : IDistributorProductImageRepository
{
    private readonly LucidImages images;

    public DistributorProductImageRepository(LucidImages images)
    {
        this.images = images;
    }

    /// <summary>
    /// The folder is the lowercased identifier path; no Find counterpart is offered here.
    /// </summary>
    public Task<ImageReferenceModel> InsertAsync(DistributorProductIdentifier identifier, FileStreamModel fileStream, CancellationToken cancellationToken = default) =>
        Task.FromResult(images.Insert(IdentifierPath.Of(identifier).ToLowerInvariant(), fileStream));
}

public class ServiceImageRepository : IServiceImageRepository
{
    private readonly LucidImages images;

    public ServiceImageRepository(LucidImages images)
    {
        this.images = images;
    }

    /// <summary>
    /// Same scheme as distributor products: the folder is the lowercased path of the service
    /// identifier.
    /// </summary>
    public Task<ImageReferenceModel> InsertAsync(ServiceIdentifier identifier, FileStreamModel fileStream, CancellationToken cancellationToken = default) =>
        Task.FromResult(images.Insert(IdentifierPath.Of(identifier).ToLowerInvariant(), fileStream));
}

public class SystemImageRepository : ISystemImageRepository
{
    private readonly LucidImages images;

    public SystemImageRepository(LucidImages images)
    {
        this.images = images;
    }

    /// <summary>
    /// Same scheme again, with the lowercased path of the system identifier as the folder.
    /// </summary>
    public Task<ImageReferenceModel> InsertAsync(SystemIdentifier identifier, FileStreamModel fileStream, CancellationToken cancellationToken = default) =>
        Task.FromResult(images.Insert(IdentifierPath.Of(identifier).ToLowerInvariant(), fileStream));
}
