/*
 * Declares storage for a client's uploaded image. InsertAsync takes the client identifier and a
 * FileStreamModel and returns a MasterAndHtmlImageModel, with the same shape as
 * IAssociateImageRepository.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Client.Commands;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Infrastructure
{
    public interface IClientImageRepository
    {
        Task<MasterAndHtmlImageModel> InsertAsync(ClientIdentifier identifier, FileStreamModel fileStream, CancellationToken cancellationToken = default);
    }
}
