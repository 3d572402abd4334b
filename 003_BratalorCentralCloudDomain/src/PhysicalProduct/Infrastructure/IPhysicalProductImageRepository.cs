/*
 * Declares image storage for a physical product. The insert takes the product identifier and a
 * file stream and returns a MasterAndHtmlImageModel.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Infrastructure;

public interface IPhysicalProductImageRepository
{
    Task<MasterAndHtmlImageModel> InsertAsync(PhysicalProductIdentifier identifier, FileStreamModel fileStream, CancellationToken cancellationToken = default);
}
