/*
 * Stores an uploaded article image as a blob under a freshly generated name and returns the URL of
 * its master image.
 */
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Article.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Article.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Backend.Insights.Article;

public class ArticleImageRepository : IArticleImageRepository
{
    private readonly InsightsBlobs blobs;

    public ArticleImageRepository(InsightsBlobs blobs)
    {
        this.blobs = blobs;
    }

    /// <summary>
    /// The name is a new Guid in "N" format (32 hex digits) plus the uploaded file's extension. For
    /// example, "photo.PNG" becomes "articles/{32 hex digits}.PNG". The stream is read fully into
    /// memory before being put.
    /// </summary>
    public Task<ArticleImageUrlModel> InsertAsync(FileStreamModel fileStream, CancellationToken cancellationToken = default) =>
        Task.FromResult(new ArticleImageUrlModel { Url = blobs.PutImage($"articles/{Guid.NewGuid():N}{Path.GetExtension(fileStream.FileName)}", InsightsBlobs.Read(fileStream.Stream), fileStream.ContentType).Master.Url });
}
