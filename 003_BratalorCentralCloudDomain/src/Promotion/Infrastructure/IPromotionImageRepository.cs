/*
 * Stores an image stream for the promotion named by the identifier and returns a
 * MasterAndHtmlImageModel describing the stored result.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Promotion.Commands;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.Promotion.Infrastructure
{
    public interface IPromotionImageRepository
    {
        Task<MasterAndHtmlImageModel> InsertAsync(PromotionIdentifier identifier, FileStreamModel fileStream, CancellationToken cancellationToken = default);
    }
}
