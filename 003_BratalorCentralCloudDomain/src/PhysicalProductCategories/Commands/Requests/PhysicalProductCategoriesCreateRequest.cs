/*
 * Has no members; a new aggregate starts with no categories and needs no input.
 */
namespace Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands.Requests
{
    using ZettaVision.CloudCore.Domain.Requests;

    public class PhysicalProductCategoriesCreateRequest : IPhysicalProductCategoriesRequest, IAggregateRequest
    {
    }
}
