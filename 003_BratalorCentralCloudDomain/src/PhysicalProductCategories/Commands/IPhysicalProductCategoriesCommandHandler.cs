/*
 * Declares commands to create and change the product categories model. Both return one
 * PhysicalProductCategoriesModel rather than a collection.
 */
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Models;

namespace Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands;

public interface IPhysicalProductCategoriesCommandHandler
{
    Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesCommand<PhysicalProductCategoriesCreateRequest> command, CancellationToken cancellationToken = default);

    Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesCommand<PhysicalProductCategoriesChangeRequest> command, CancellationToken cancellationToken = default);
}
