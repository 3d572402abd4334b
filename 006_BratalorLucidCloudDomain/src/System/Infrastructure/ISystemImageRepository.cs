/*
 * Inserts a system image, given as a FileStreamModel, under a SystemIdentifier and returns an
 * ImageReferenceModel for it.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.System.Commands;
namespace Bratalor.Lucid.Cloud.Domain.System.Infrastructure
{

    public interface ISystemImageRepository
    {
        Task<ImageReferenceModel> InsertAsync(SystemIdentifier identifier, FileStreamModel fileStream, CancellationToken cancellationToken = default);
    }
}
