using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.User.Infrastructure;

/// <summary>
///     Manage the image of the user interacting with AWS CloudServices S3 or config
/// </summary>
public interface IUserImageRepository
{
    /// <summary>
    ///     Insert an image to a specific place in S3
    /// </summary>
    /// <param name="fileStream">The file that represents the request with all the info of the file needs to be uploaded</param>
    /// <param name="cancellationToken">This token is created each time an HTTP request is made</param>
    /// <returns>A task wait an it's finished for a response type of String</returns>
    public Task<string> InsertAsync(FileStreamModel fileStream, CancellationToken cancellationToken = default);
}
