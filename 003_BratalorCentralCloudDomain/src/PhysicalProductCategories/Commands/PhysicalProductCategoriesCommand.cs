/*
 * Generic command for the physical-product-categories aggregate. It pairs an identifier with a
 * request type restricted to IPhysicalProductCategoriesRequest.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands
{
    public class PhysicalProductCategoriesCommand<T> : AggregateCommand<PhysicalProductCategoriesIdentifier, T> where T : IPhysicalProductCategoriesRequest
    {
        private PhysicalProductCategoriesIdentifier physicalProductCategoriesIdentifier;
        private PhysicalProductCategoriesCreateRequest physicalProductCategoriesCreateRequest;

        /// <summary>
        /// Stores the identifier and create request in this class's own private fields and passes
        /// nothing to the base constructor.
        /// </summary>
        public PhysicalProductCategoriesCommand(
            PhysicalProductCategoriesIdentifier physicalProductCategoriesIdentifier, 
            PhysicalProductCategoriesCreateRequest physicalProductCategoriesCreateRequest)
        {
            this.physicalProductCategoriesIdentifier = physicalProductCategoriesIdentifier;
            this.physicalProductCategoriesCreateRequest = physicalProductCategoriesCreateRequest;
        }

        /// <summary>
        /// Hands the identifier, request and acting user id to AggregateCommand; the user id may be
        /// null.
        /// </summary>
        public PhysicalProductCategoriesCommand(PhysicalProductCategoriesIdentifier identifier, T request, string? userId) : base(identifier, request, userId)
        {
        }
    }
}
