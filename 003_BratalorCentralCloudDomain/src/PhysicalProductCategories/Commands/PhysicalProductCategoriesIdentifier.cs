/*
 * Identifies the categories aggregate by id, with an ETag when needed. Id is a sealed override
 * tagged with the PhysicalProductCategories identifier attribute.
 */
namespace Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands
{
    using ZettaVision.CloudCore.Domain;

    public class PhysicalProductCategoriesIdentifier : AggregateIdentifier
    {
        public PhysicalProductCategoriesIdentifier()
        {
        }

        public PhysicalProductCategoriesIdentifier(string id)
        {
            this.Id = id;
        }

        /// <summary>
        /// The two-argument form is what a change needs, since the handler rejects a change with no
        /// ETag.
        /// </summary>
        public PhysicalProductCategoriesIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        [Identifier("PhysicalProductCategories")]
        public sealed override string Id { get; set; }
    }
}
