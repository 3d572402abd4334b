/*
 * Declares storage for an associate's uploaded image. InsertAsync takes the associate identifier
 * and a FileStreamModel and returns a MasterAndHtmlImageModel for the stored image.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Associate.Commands;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Associate.Infrastructure
{
    public interface IAssociateImageRepository
    {
        Task<MasterAndHtmlImageModel> InsertAsync(AssociateIdentifier identifier, FileStreamModel fileStream, CancellationToken cancellationToken = default);
    }
}
