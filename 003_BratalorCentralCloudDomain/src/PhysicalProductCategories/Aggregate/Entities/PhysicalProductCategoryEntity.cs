/*
 * A single physical product category with an id and a name. Both property setters run
 * RequiredStringValidator, so building one from a model with a missing id or name throws.
 */
namespace Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Aggregate.Entities
{
    using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Models;
    using ZettaVision.CloudCore.Domain;

    public class PhysicalProductCategoryEntity
    {
        /// <summary>
        /// Leaves id and name unset without running the validators.
        /// </summary>
        private PhysicalProductCategoryEntity()
        {
        }

        /// <summary>
        /// Assigning through the properties means the model's Id must already be filled; the
        /// aggregate fills null ids before it builds entities.
        /// </summary>
        public PhysicalProductCategoryEntity(PhysicalProductCategoryModel model)
        {
            this.Id = model.Id;
            this.Name = model.Name;
        }

        private string id;

        public string Id
        {
            get => this.id;
            set
            {
                RequiredStringValidator.Validate(value, nameof(this.Id));
                this.id = value;
            }
        }

        private string name;

        public string Name
        {
            get => this.name;
            set
            {
                RequiredStringValidator.Validate(value, nameof(this.Name));
                this.name = value;
            }
        }
    }
}
