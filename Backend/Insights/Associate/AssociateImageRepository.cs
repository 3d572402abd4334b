/*
 * Stores an associate's uploaded image in the Insights blob store and returns the image reference
 * that points to it.
 */
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Associate.Commands;
using Bratalor.Insights.Cloud.Domain.Associate.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Backend.Insights.Associate;

public class AssociateImageRepository : IAssociateImageRepository
{
    private readonly InsightsBlobs blobs;

    public AssociateImageRepository(InsightsBlobs blobs)
    {
        this.blobs = blobs;
    }

    /// <summary>
    /// The stream is read to its end into memory first. The name gets a fresh Guid in its
    /// 32-hex-digit "N" form, so every upload lands under a new name below associates/{id}/ and
    /// never replaces an earlier one.
    /// </summary>
    public Task<MasterAndHtmlImageModel> InsertAsync(AssociateIdentifier identifier, FileStreamModel fileStream, CancellationToken cancellationToken = default) =>
        Task.FromResult(blobs.PutImage($"associates/{identifier.Id}/{Guid.NewGuid():N}", InsightsBlobs.Read(fileStream.Stream), fileStream.ContentType));
}
