/*
 * Wraps a string Id whose private setter, used by the public constructor, runs
 * RequiredStringValidator before storing it.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Aggregate.Entities
{
    public class DistributorDescriptionSectionEntity
    {
        /// <summary>
        /// Leaves id unset, because it skips the validating setter.
        /// </summary>
        private DistributorDescriptionSectionEntity() { }

        public DistributorDescriptionSectionEntity(string id)
        {
            Id = id;
        }

        private string id;

        public string Id
        {
            get { return id; }
            private set
            {
                // Runs before the assignment, so the field is written only after this call
                // returns.
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }
    }
}
