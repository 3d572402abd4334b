/*
 * Inserts a service image, given as a FileStreamModel, under the given ServiceIdentifier and
 * returns an ImageReferenceModel for it.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Service.Commands;
namespace Bratalor.Lucid.Cloud.Domain.Service.Infrastructure
{

    public interface IServiceImageRepository
    {
        Task<ImageReferenceModel> InsertAsync(ServiceIdentifier identifier, FileStreamModel fileStream, CancellationToken cancellationToken = default);
    }
}
