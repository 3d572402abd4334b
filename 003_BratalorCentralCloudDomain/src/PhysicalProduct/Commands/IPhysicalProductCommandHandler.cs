/*
 * Declares physical product commands, each a HandleAsync overload chosen by the request type in
 * PhysicalProductCommand. Adding, changing, and uploading or removing a main or additional image
 * each return a PhysicalProductModel.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Models;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands;

public interface IPhysicalProductCommandHandler
{
    Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductAddRequest> command, CancellationToken cancellationToken = default);
    
    Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductChangeRequest> command, CancellationToken cancellationToken = default);

    Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductUploadImageRequest> command, CancellationToken cancellationToken = default);
    
    Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductUploadAdditionalImageRequest> command, CancellationToken cancellationToken = default);
    
    Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductRemoveImageRequest> command, CancellationToken cancellationToken = default);

    Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductRemoveAdditionalImageRequest> command, CancellationToken cancellationToken = default);
    /// <summary>
    /// Refreshes the cache that the get-all-with-details query reads from. It is the only overload
    /// here that returns no model, so success shows only as the task completing.
    /// </summary>
    Task HandleAsync(PhysicalProductCommand<PhysicalProductRefreshCacheForGetAllWithDetailsRequest> command, CancellationToken cancellationToken = default);
}
