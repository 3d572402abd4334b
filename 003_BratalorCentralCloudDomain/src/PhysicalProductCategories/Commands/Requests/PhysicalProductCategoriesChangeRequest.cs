/*
 * Carries the full new list of categories: items with a null Id are added, and stored categories
 * left out are deleted.
 */
namespace Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands.Requests
{
    using System.Collections.Generic;
    using ZettaVision.CloudCore.Domain.Requests;

    public class PhysicalProductCategoriesChangeRequest : IPhysicalProductCategoriesRequest, IAggregateRequest
    {
        public IEnumerable<PhysicalProductCategoryCreateRequest> Categories { get; set; }
    }
}
